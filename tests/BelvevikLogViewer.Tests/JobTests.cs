using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Belvevik.LogViewer;
using Belvevik.LogViewer.Model;
using Belvevik.LogViewer.Model.Event;
using Belvevik.LogViewer.Model.Event.Safety;
using Belvevik.LogViewer.View;
using Belvevik.LogViewer.View.Node;
using Belvevik.LogViewer.View.Property;
using SafetyLog.Service.EventDataParcer.TypeDescription.Events;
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

        [Fact]
        public void SafetyLogIsDecodedAndItsModuleTypeReDecodes()
        {
            _viewer.AddPlcs(new (string, object)[] { ("safety.bin", SafetyLogTests.MakeLog().ToArray()) });

            var events = _viewer.Events(5).Cast<LogSafetyEvent>().ToArray();
            Assert.Equal(new[] { "IDENT", "STATE_REQ", "STATE", "STATE", "CHANNELS" }, events.Select(e => e[LogEventValueType.Mnemonics]));
            Assert.Equal("Module identification", events[0].Text);
            Assert.Equal(("0x0010", "3 Lost"), (events[3][LogEventValueType.SafetyEventCode], events[1].Task));
            Assert.Equal("00030302 00050009 00000000 00000000 00000000 00000000 00000000 00000000", events[3][LogEventValueType.SafetyRawData]);
            Assert.Equal((LogPriority.Error, 0x0102_0005), (events[3].Priority, events[3].Error));

            _viewer.Ui(() => Helper.PropertyObject = new LogEvtProperties(events[0]));
            var data = _viewer.Ui(() => ((SafetyDataProperty)_viewer.Form.MsgTextGrid.SelectedObject).Data);
            Assert.Equal(("Module id", (object)2u), (data[0].Key, data[0].Value));

            TreeNode Find(TreeNodeCollection nodes) => nodes.Cast<TreeNode>()
                .Select(n => n.Tag is NodeFile file && file.File == events[0].File ? n : Find(n.Nodes)).FirstOrDefault(n => n != null);
            var fileNode = _viewer.Ui(() => Find(_viewer.Node("Books").Nodes));
            _viewer.Ui(() => ViewerFixture.Field<TreeView>(_viewer.Form.LogsView, "_tree").SelectedNode = fileNode);
            var safety = _viewer.Ui(() => ((NodeFilePropertyView)_viewer.Form.LogsView.PropertyObject).Safety);
            Assert.Equal("2.4.1", safety.PlsStatus.FirmwareVersion);
            Assert.Equal("Dio (0x0002)", safety.ModuleType);

            _viewer.Ui(() =>
            {
                safety.ModuleType = "Unknown";
                typeof(LogsView).GetMethod("_prop_PropertyValueChanged", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(_viewer.Form.LogsView, new object[] { null, new PropertyValueChangedEventArgs(new ModuleTypeItem(), "Dio") });
            });
            _viewer.WaitFor(() => ViewerFixture.Field<LogEventsDescription>(Helper.LogModel, "_indexedEvents").Events?.OfType<LogSafetyEvent>().FirstOrDefault()?.Data is UndefinedData);
        }

        /// <summary>
        /// The grid item that the property grid reports for an edited ModuleType.
        /// </summary>
        private class ModuleTypeItem : GridItem
        {
            public override GridItemCollection GridItems => null;
            public override GridItemType GridItemType => GridItemType.Property;
            public override string Label => "ModuleType";
            public override GridItem Parent => null;
            public override PropertyDescriptor PropertyDescriptor => null;
            public override object Value => null;
            public override bool Select() => false;
        }
    }
}
