/*
 * Runs the viewer end to end on small logs of one or two PLCs that are added through the shared
 * fixture. Text logs are checked for their merge by time, for their priority letters, and for the
 * task, error and state fields of StdLogger lines. A binary safety log is checked for its decoded
 * rows, its data in the message grid, the file's status in the books tree, and its re-decode when
 * the module type changes. Further tests shift one PLC's dates by an offset and set a base point,
 * save the sources on closing and read them back, and replace parts of a log path.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Belvevik.LogViewer;
using Belvevik.LogViewer.Properties;
using Belvevik.LogViewer.Model;
using Belvevik.LogViewer.Model.Event;
using Belvevik.LogViewer.Model.Event.Safety;
using Belvevik.LogViewer.Model.Query;
using Belvevik.LogViewer.View;
using Belvevik.LogViewer.View.Property;
using Xunit;

namespace BelvevikLogViewer.Tests
{
    /// <summary>
    /// Shares the "Viewer" collection, so it runs one test at a time with the other classes that
    /// use the same viewer.
    /// </summary>
    [Collection("Viewer")]
    public class JobTests
    {
        private readonly ViewerFixture _viewer;

        public JobTests(ViewerFixture viewer) => _viewer = viewer;

        [Fact]
        public void TextLogsOfTwoPlcsMergeInTimeOrder()
        {
            // There are two PLCs: the first has a Messages log and a StdLogger log, the second has
            // one Messages log.
            _viewer.AddPlcs(
                new (string, object)[]
                {
                    ("Messages.log", "14.12.2026 10:00:01.000 [E] disk failure\n14.12.2026 10:00:03.000 [W] low voltage\n"),
                    ("StdLogger.log", "14.12.2026 10:00:02.000 [I] Cmp=Motion, C=3, E=17 M=\"axis stopped\"\n"),
                },
                new (string, object)[] { ("Messages.log", "14.12.2026 10:00:00.500 [N] boot\n14.12.2026 10:00:02.500 [D] tick\n") });

            // Events merge by time across files and PLCs: boot at 00.500, disk failure at 01, axis
            // stopped at 02, tick at 02.500, low voltage at 03.
            var events = _viewer.Events(5);
            Assert.Equal(new[] { "boot", "disk failure", "axis stopped", "tick", "low voltage" }, events.Select(e => e.Text));
            // The bracketed letter sets the priority: N is Note, E Error, I Information, D Debug
            // and W Warning.
            Assert.Equal(new[] { LogPriority.Note, LogPriority.Error, LogPriority.Information, LogPriority.Debug, LogPriority.Warning },
                events.Select(e => e.Priority).ToArray());
            // The date keeps the milliseconds from "00.500".
            Assert.Equal(new DateTime(2026, 12, 14, 10, 0, 0, 500), events[0][LogEventValueType.Date]);
            // In a StdLogger line, Cmp gives the task, E the error number and C the state, which
            // stays text.
            Assert.Equal(("Motion", 17, "3"), (events[2].Task, events[2].Error, events[2][LogEventValueType.State]));
        }

        [Fact]
        public void SafetyLogIsDecodedIntoRowsStatusAndMessageData()
        {
            // A log whose ring holds no record yet gives no events beside the other one.
            _viewer.AddPlcs(new (string, object)[] { ("safety.bin", SafetyLogTests.MakeLog().ToArray()) },
                new (string, object)[] { ("safety.bin", new SafetyLogFile().ToArray()) });

            // All five events come from the first PLC; the second PLC's empty ring adds none.
            var events = _viewer.Events(5).Cast<LogSafetyEvent>().ToArray();
            Assert.Equal(new[] { "IDENT", "STATE_REQ", "STATE", "STATE", "CHANNELS" }, events.Select(e => e[LogEventValueType.Mnemonics]));
            Assert.Equal("Module identification", events[0].Text);
            // The first 26 characters of the raw data are three groups of eight hex digits and the
            // two spaces between them.
            Assert.Equal(("0x0010", "00030302 00050009 00000000"), ((string)events[3][LogEventValueType.SafetyEventCode],
                ((string)events[3][LogEventValueType.SafetyRawData]).Substring(0, 26)));
            // A STATE row also carries a priority and an error number, and the STATE_REQ row
            // carries a task text.
            Assert.Equal((LogPriority.Error, 0x0102_0005, "3 Lost"), (events[3].Priority, events[3].Error, events[1].Task));

            // The selected event's decoded data reaches the message grid.
            Assert.Equal("Module id", _viewer.Ui(() =>
            {
                // Setting the property object to this event's properties makes the message grid
                // show its decoded data, whose first key is "Module id".
                Helper.PropertyObject = new LogEvtProperties(events[0]);
                return ((SafetyDataProperty)_viewer.Form.MsgTextGrid.SelectedObject).Data[0].Key;
            }));

            // The file's node in the books shows the PLC status and takes another module type.
            var view = _viewer.Ui(() =>
            {
                var tree = ViewerFixture.Field<TreeView>(_viewer.Form.LogsView, "_tree");
                // Selecting the file's node under Books puts that file's property view into the
                // logs view.
                tree.SelectedNode = ViewerFixture.Find(_viewer.Node("Books"), events[0].File);
                return (NodeFilePropertyView)_viewer.Form.LogsView.PropertyObject;
            });
            // That view shows the PLC status read from the file and the module type that was
            // found.
            Assert.Equal(("2.4.1", "Dio (0x0002)"), (view.Safety.PlsStatus.FirmwareVersion, view.Safety.ModuleType));

            // A pick from the drop-down is set through the grid's own entry, and the grid raises the re-decode.
            _viewer.Ui(() =>
            {
                // A depth-first search for the entry labelled ModuleType; it returns null for a
                // subtree that has none.
                GridItem Find(GridItem item) => item.Label == "ModuleType" ? item
                    : item.GridItems.Cast<GridItem>().Select(Find).FirstOrDefault(found => found != null);
                var grid = ViewerFixture.Field<PropertyGrid>(_viewer.Form.LogsView, "_prop");
                var root = grid.SelectedGridItem;
                // Climbs to the root so that the search covers the whole grid, not only the
                // selected entry's subtree.
                while (root.Parent != null)
                    root = root.Parent;
                var entry = grid.SelectedGridItem = Find(root);
                // The new value is the property's first standard value that starts with Cpu; First
                // throws if there is none.
                var cpu = entry.PropertyDescriptor.Converter.GetStandardValues().Cast<string>().First(v => v.StartsWith("Cpu"));
                // Calls the entry's SetValue(object, out string) by reflection, as a drop-down
                // pick does, so the grid's own change handling runs.
                entry.GetType().GetMethod("SetValue", new[] { typeof(object), typeof(string).MakeByRefType() }).Invoke(entry, new object[] { cpu, null });
            });
            // The re-decode replaces the events, so the old fifth event leaving the model's
            // indexed events marks the point when it is done.
            _viewer.WaitFor(() => !ViewerFixture.Field<LogEventsDescription>(Helper.LogModel, "_indexedEvents").Events.Contains(events[4]));
            // The old fifth event keeps its Dio data, "Channel states"; the fifth event read again
            // is decoded as Cpu and gives "Channel mask".
            Assert.Equal(("Channel states", "Channel mask"), ((string)events[4].Data[0].Key, (string)((LogSafetyEvent)_viewer.Events(5)[4]).Data[0].Key));
        }

        [Fact]
        public void OffsetShiftsAPlcsDatesAndMergeOrderAndTheBasePointSetsRefTime()
        {
            // The first PLC has a1 at 12:00:01 and a2 at 12:00:03; the second PLC has b1 at
            // 12:00:02.
            _viewer.AddPlcs(
                new (string, object)[] { ("Messages.log", "14.12.2026 12:00:01.000 [I] a1\n14.12.2026 12:00:03.000 [I] a2\n") },
                new (string, object)[] { ("Messages.log", "14.12.2026 12:00:02.000 [I] b1\n") });
            // Before the offset the order is a1, b1, a2, so the second event belongs to the second
            // PLC.
            var plc = _viewer.Events(3)[1].File.Plc;

            // Minus two seconds moves b1 to 12:00:00, ahead of a1.
            _viewer.Ui(() => plc.Offset = new TimeOffset { Value = TimeSpan.FromSeconds(-2) });
            var events = _viewer.Events(3);
            Assert.Equal(new[] { "b1", "a1", "a2" }, events.Select(e => e.Text));
            // Date carries the offset, while OriginalDate keeps the time written in the file.
            Assert.Equal((new DateTime(2026, 12, 14, 12, 0, 0), new DateTime(2026, 12, 14, 12, 0, 2)),
                (events[0][LogEventValueType.Date], events[0][LogEventValueType.OriginalDate]));

            _viewer.Ui(() => Helper.LogModel.BasePoint = events[1].DateWithOffset);
            // RefTime is each shifted date minus the base point 12:00:01: 12:00:00 gives -1 s,
            // 12:00:01 gives zero, 12:00:03 gives 2 s.
            Assert.Equal(new[] { TimeSpan.FromSeconds(-1), TimeSpan.Zero, TimeSpan.FromSeconds(2) }, events.Select(e => e.RefTime));
        }

        [Fact]
        public void ClosingSavesTheSourcesThatTheNextStartRestores()
        {
            _viewer.AddPlcs(new (string, object)[] { ("Messages.log", "14.12.2026 13:00:00.000 [I] saved\n") });
            var plc = _viewer.Events(1)[0].File.Plc;
            // The full column set is kept so it can be put back, because the other tests use the
            // same viewer.
            var columns = _viewer.Ui(() => Helper.Columns);
            (string, string, string, string) Sources() => _viewer.Ui(() => (
                string.Join(";", Helper.LogModel.Plcs.Select(p => $"{p.Name}={p.LogPath.FullPath}")),
                string.Join(";", Helper.LogModel.RootBook.Books.Select(b => $"{b.Name}:{b.FileMask}")),
                // A query without a name is named after its number in this run.
                string.Join(";", Helper.LogModel.Queries.Queries.Select(q => $"{q.Conditions.Count}")) + Helper.LogModel.Queries.Queries.Last().Name
                    + string.Join(";", Helper.LogModel.Queries.Queries.Last().Conditions.Select(c => $"{c.Value:o}")),
                string.Join(";", Helper.Columns.Select(c => c.Text))));

            _viewer.Ui(() =>
            {
                plc.Name = "Saved PLC";
                Helper.LogModel.RootBook.AddBook();
                Helper.LogModel.RootBook.Books.Last().Name = "Saved book";
                Helper.LogModel.RootBook.Books.Last().FileMask = @"\.log$";
                var query = Helper.LogModel.Queries.AddQuery();
                query.Name = "Saved query";
                // A date keeps its milliseconds; a condition without a value is saved too.
                QueryTests.Add(query, LogEventValueType.Date, ConditionType.NotLess, new DateTime(2026, 12, 14, 13, 0, 0, 250));
                QueryTests.Add(query, LogEventValueType.Text, ConditionType.Contains, null);
                // Dropping the last column makes the column list part of what has to come back.
                Helper.Columns = columns.Take(columns.Length - 1).ToArray();
                // Calls the main form's closed handler directly, which saves the sources.
                ViewerFixture.Call(_viewer.Form, "MainForm_FormClosed", null, null);
            });
            var saved = Sources();
            Assert.Contains("Saved PLC=", saved.Item1);

            // The next start reads the saved settings into the sources tree as the logs view loads.
            _viewer.Ui(() =>
            {
                // The full columns go back first, so the later comparison holds only if loading
                // brings back the shortened set.
                Helper.Columns = columns;
                // Reload reads the stored settings in place of the ones in memory, as a new start
                // would.
                Settings.Default.Reload();
                Helper.LogModel.Load();
                Helper.LogModel.UpdateEvents();
            });
            _viewer.WaitFor(() => true);
            // Every part has to match: PLC names and paths, books and masks, condition counts, the
            // last query's name and its condition values with milliseconds, and the columns.
            Assert.Equal(saved, Sources());
            // Puts the full columns back for the tests that follow on the shared viewer.
            _viewer.Ui(() => Helper.Columns = columns);
        }

        [Fact]
        public void APartOfALogsPathIsReplacedInItsOwnPlace()
        {
            // The file name has a name part, Messages, and a date part, 20261214, joined by an
            // underscore.
            var path = new LogPath("/var/log/plc/Messages_20261214.log");
            Assert.True(path.SetPathValue(LogPath.PathType.Name, "StdLogger"));
            Assert.True(path.SetPathValue(LogPath.PathType.Date, "20261215"));
            // Each part is replaced where it stands, and the folder, the underscore and the
            // extension stay.
            Assert.Equal("/var/log/plc/StdLogger_20261215.log", path.FullPath);
        }
    }
}
