using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Belvevik.LogViewer;
using Belvevik.LogViewer.Model;
using Belvevik.LogViewer.Model.Event;
using Belvevik.LogViewer.Model.Event.Safety;
using Belvevik.LogViewer.View;
using Belvevik.LogViewer.View.Node;
using Belvevik.LogViewer.View.Property;
using Xunit;

namespace BelvevikLogViewer.Tests
{
    [Collection("Viewer")]
    public class JobTests
    {
        private readonly ViewerFixture _viewer;

        public JobTests(ViewerFixture viewer) => _viewer = viewer;

        [Fact]
        public void TextLogsOfTwoPlcsMergeInTimeOrder()
        {
            _viewer.AddPlcs(
                new (string, object)[]
                {
                    ("Messages.log", "14.12.2026 10:00:01.000 [E] disk failure\n14.12.2026 10:00:03.000 [W] low voltage\n"),
                    ("StdLogger.log", "14.12.2026 10:00:02.000 [I] Cmp=Motion, C=3, E=17 M=\"axis stopped\"\n"),
                },
                new (string, object)[] { ("Messages.log", "14.12.2026 10:00:00.500 [N] boot\n14.12.2026 10:00:02.500 [D] tick\n") });

            var events = _viewer.Events(5);
            Assert.Equal(new[] { "boot", "disk failure", "axis stopped", "tick", "low voltage" }, events.Select(e => e.Text));
            Assert.Equal(new[] { LogPriority.Note, LogPriority.Error, LogPriority.Information, LogPriority.Debug, LogPriority.Warning },
                events.Select(e => e.Priority).ToArray());
            Assert.Equal(new DateTime(2026, 12, 14, 10, 0, 0, 500), events[0][LogEventValueType.Date]);
            Assert.Equal(("Motion", 17, "3"), (events[2].Task, events[2].Error, events[2][LogEventValueType.State]));
        }
    }
}
