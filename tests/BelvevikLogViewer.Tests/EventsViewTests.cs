using System;
using System.Linq;
using System.Windows.Forms;
using Belvevik.LogViewer;
using Belvevik.LogViewer.Model.Event;
using Belvevik.LogViewer.Model.Query;
using Belvevik.LogViewer.View;
using Belvevik.LogViewer.View.Property;
using Xunit;

namespace BelvevikLogViewer.Tests
{
    [Collection("Viewer")]
    public class EventsViewTests
    {
        private readonly ViewerFixture _viewer;

        public EventsViewTests(ViewerFixture viewer) => _viewer = viewer;

        /// <summary>
        /// Runs a handler of the events view as its menu item or tool button does.
        /// </summary>
        private void Click(string handler, string item = null) => _viewer.Ui(() =>
        {
            var view = _viewer.Form.EventsView;
            ViewerFixture.Call(view, handler, item == null ? null : ViewerFixture.Field<object>(view, item), EventArgs.Empty);
        });

        [Fact]
        public void MarksFindAndCopyWorkOnTheShownEvents()
        {
            _viewer.AddPlcs(new (string, object)[]
            {
                ("Messages.log", string.Concat(Enumerable.Range(0, 4).Select(i => $"14.12.2026 14:00:0{i}.000 [I] row {i}\n"))),
            });
            var events = _viewer.Events(4);
            var rows = events.Select(e => (int)e.Index).ToArray();
            var grid = ViewerFixture.Field<EventsGrid>(_viewer.Form.EventsView, "_grid");
            Click("Grid_Enter", "_grid");
            // The toolbar marks the row under the pointer, if any; the pointer leaves the grid.
            _viewer.Ui(() => Cursor.Position = System.Drawing.Point.Empty);
            _viewer.WaitFor(() => grid.HotCell.Y < 0);

            // Marks: toggled on the current row, then found from one to the other.
            _viewer.Ui(() => grid.SetCurrent(2, rows[1]));
            Click("_menuFindCell", "_toolToggleMark");
            _viewer.Ui(() => grid.SetCurrent(2, rows[3]));
            Click("_menuFindCell", "_toolToggleMark");
            Assert.Equal(new[] { false, true, false, true }, events.Select(e => e.Checked));
            Click("_menuFindCell", "_toolNextMark");
            Assert.Equal(rows[1], _viewer.Ui(() => grid.CurCell.Y));
            Click("_menuFindCell", "_toolNextMark");
            Assert.Equal(rows[3], _viewer.Ui(() => grid.CurCell.Y));

            // Copy: the current cell, then the selected rows with their visible columns.
            Click("MenuCopyCell_Click");
            Assert.Equal("row 3", _viewer.Ui(() => Clipboard.GetText()));
            _viewer.Ui(() => { grid.SelectedIndices.Clear(); grid.SelectedIndices.Add(rows[0]); grid.SelectedIndices.Add(rows[2]); });
            // The pointer moves onto a selected row's date and right-clicks it (move, right button
            // down and up), sent as Mono sends them: to the inner control that takes the rows'
            // mouse. The menu opens for that row and leaves the selection as it was.
            _viewer.Ui(() =>
            {
                var list = ViewerFixture.Field<ListView>(grid, "_grid");
                var rowsControl = ViewerFixture.Field<Control>(list, "item_control");
                Cursor.Position = list.PointToScreen(list.Items[rows[2]].SubItems[1].Bounds.Location + new System.Drawing.Size(2, 2));
                var cell = rowsControl.PointToClient(Cursor.Position);
                foreach (var (message, buttons) in new[] { (0x200, 0), (0x204, 2), (0x205, 0) })
                    ViewerFixture.Call(rowsControl, "WndProc", Message.Create(rowsControl.Handle, message, (IntPtr)buttons, (IntPtr)(cell.Y << 16 | cell.X)));
            });
            ToolStripItem MenuItem(string name) => ViewerFixture.Field<ToolStripItem>(_viewer.Form.EventsView, name);
            Assert.Equal("Set base point 14.12.26 14:00:02,000", _viewer.Ui(() => MenuItem("_menuBasePoint").Text));
            _viewer.Ui(() => MenuItem("_menuCopyRows").PerformClick());
            Assert.Equal($"{rows[0]}\t14.12.26 14:00:00,000\trow 0\tInformation\n{rows[2]}\t14.12.26 14:00:02,000\trow 2\tInformation\n",
                _viewer.Ui(() => Clipboard.GetText()));

            // Find next and previous step through the rows of a query's tab and wrap around.
            var query = _viewer.Ui(() =>
            {
                var created = Helper.LogModel.Queries.AddQuery();
                QueryTests.Add(created, LogEventValueType.PlcName, ConditionType.Equal, events[0].File.Plc.Name);
                _viewer.Node("Queries").Nodes.Cast<TreeNode>().Last().NodeLog().Checked = true;
                return created;
            });
            EventsGrid Tab() => _viewer.Tab(query);
            _viewer.WaitFor(() => Tab() != null);
            _viewer.Ui(() => ViewerFixture.Field<TabControl>(_viewer.Form.EventsView, "_tab").SelectedTab = (TabPage)Tab().Parent);
            Click("_menuFindCell", "_menuFindPrev");
            Assert.Equal(0, _viewer.Ui(() => Tab().CurCell.Y));
            Click("_menuFindCell", "_menuFindPrev");
            Assert.Equal(3, _viewer.Ui(() => Tab().CurCell.Y));
            Click("_menuFindCell", "_menuFindNext");
            Assert.Equal(0, _viewer.Ui(() => Tab().CurCell.Y));
        }

        [Fact]
        public void ColumnsDialogAddsRemovesMovesAndEditsTheGridsColumns()
        {
            _viewer.AddPlcs(new (string, object)[] { ("StdLogger.log", "14.12.2026 15:00:00.000 [I] Cmp=Drive, C=1, E=2 M=\"started\"\n") });
            var row = (int)_viewer.Events(1)[0].Index;
            var grid = ViewerFixture.Field<EventsGrid>(_viewer.Form.EventsView, "_grid");
            Click("Grid_Enter", "_grid");
            // A width set in the grid stays with the copy of its columns.
            var columns = _viewer.Ui(() =>
            {
                grid.ColumnHeaderCollection[2].Width = 123;
                return grid.CloneColumns;
            });
            Assert.Equal(123, columns[2].Width);

            // The dialog is modal; its steps run on the UI thread while it is open.
            _viewer.Form.BeginInvoke((Action)(() => Click("_columnSettings")));
            ColumnsDialog dialog = null;
            _viewer.WaitFor(() => (dialog = Application.OpenForms.OfType<ColumnsDialog>().FirstOrDefault())?.Visible == true);
            void Press(string handler) => ViewerFixture.Call(dialog, handler, null, EventArgs.Empty);
            _viewer.Ui(() =>
            {
                var tree = ViewerFixture.Field<TreeView>(dialog, "_tree");
                TreeNode Column(string text) => tree.Nodes.Cast<TreeNode>().First(node => node.Text == text);
                tree.SelectedNode = Column("Description");
                Press("AddColumn");
                var added = (ColumnPropertyView)ViewerFixture.Field<PropertyGrid>(dialog, "_prop").SelectedObject;
                added.ValueType = LogEventValueType.Task;
                added.Title = "Task name";
                Press("Up_Click");
                // A node under a column adds after it and moves it, as the column's own node does.
                added.Sources = ColumnSourcesType.Selected;
                Column("Task name").Nodes[0].Checked = true;
                tree.SelectedNode = Column("Task name").Nodes[0].Nodes[0];
                Press("AddColumn");
                tree.SelectedNode = Column("Task name").Nodes[0];
                Press("Down_Click");
                tree.SelectedNode = Column("Priority");
                Press("RemoveColumn");
                dialog.DialogResult = DialogResult.OK;
            });
            _viewer.WaitFor(() => !dialog.Visible);

            Assert.Equal(new[] { "Event number", "Date", "Error code name", "Task name", "Description" }, _viewer.Ui(() => grid.CloneColumns.Select(c => c.Text)));
            Assert.Equal(("2", "Drive"), _viewer.Ui(() => (grid.FormatedValue(2, row), grid.FormatedValue(3, row))));
            _viewer.Ui(() => grid.CloneColumns = columns);
        }
    }
}
