/*
 * A user control that shows the log's events in a main grid and, in a collapsible lower panel, one
 * tab per query result, each tab holding its own EventsGrid. Changes from the model arrive through
 * Model_ListChanged: new events are loaded with _changeListEvents, query changes rebuild the tabs
 * with _changeListTabs, and base point changes repaint every grid. A single context menu and
 * toolbar serve all grids, acting on ActiveGrid, which follows focus and tab selection and falls
 * back to the main grid. The selected event in a tab is mirrored to the main grid through the
 * event's Index, and mark toggles in a tab repaint the matching main row. Context menu state is
 * captured in Menu_Opening and kept through Menu_Closed only for the item recorded in the
 * _contextClicked bits.
 */
using Belvevik.LogViewer.Editor;
using Belvevik.LogViewer.Model;
using Belvevik.LogViewer.Model.Base;
using Belvevik.LogViewer.Model.Event;
using Belvevik.LogViewer.Model.Query;
using Belvevik.LogViewer.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Belvevik.LogViewer.View
{
    /// <summary>
    /// Панель вывода событий
    /// 
    /// Интерфейс:
    /// 
    ///  - Скрыть/показать панель источников и нижнюю панель
    /// 
    ///  - Выбор столбцов для вывода
    /// 
    ///  - Показ таблицы событий (grid), по одной строке на событие
    /// 
    ///  - Закладки с результатами запросов
    /// 
    ///  - Отметки событий и переход между ними
    /// 
    ///  - Изменение размера шрифта таблицы
    /// 
    /// </summary>
    public partial class EventsView : UserControl
    {
        /// <summary>
        /// Both image lists hold the same ten pictures in the same order, so the ImageIndex values
        /// set below stay valid when LargeIcons swaps one list for the other.
        /// </summary>
        private  readonly ImageList _imageListSmall = new ImageList();
        private readonly ImageList _imageListLarge = new ImageList();
        public EventsView()
        {
            // The model subscription is made only when a model exists at construction time.
            if (Helper.LogModel != null)
                Helper.LogModel.PropertyChange += Model_ListChanged;
            SetStyle(
                ControlStyles.UserPaint |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.DoubleBuffer |
                ControlStyles.OptimizedDoubleBuffer, true);
            // The grid and tool strip fields exist only after InitializeComponent, so every step
            // that touches them comes after this call.
            InitializeComponent();

            _grid.ChangeCurrent += Grid_ChangeCurrent;

            // Order matters: 0/1 are the sources button's shown/hidden pictures, 2/3 the tools
            // panel's, 4 columns, 5–7 marks, 8–9 font size.
            _imageListSmall.Images.Add(Resources.side_left);
            _imageListSmall.Images.Add(Resources.side_right);
            _imageListSmall.Images.Add(Resources.side_down);
            _imageListSmall.Images.Add(Resources.side_up);
            _imageListSmall.Images.Add(Resources.table_edit);
            _imageListSmall.Images.Add(Resources.bookmark);
            _imageListSmall.Images.Add(Resources.bookmark_down);
            _imageListSmall.Images.Add(Resources.bookmark_up);
            _imageListSmall.Images.Add(Resources.increaseFont);
            _imageListSmall.Images.Add(Resources.reduceFont);

            // Only the large list gets an explicit size; the small list keeps the ImageList
            // default.
            _imageListLarge.ImageSize = new Size(32, 32);

            _imageListLarge.Images.Add(Resources.side_left32);
            _imageListLarge.Images.Add(Resources.side_right32);
            _imageListLarge.Images.Add(Resources.side_down32);
            _imageListLarge.Images.Add(Resources.side_up32);
            _imageListLarge.Images.Add(Resources.table_edit32);
            _imageListLarge.Images.Add(Resources.bookmark32);
            _imageListLarge.Images.Add(Resources.bookmark_down32);
            _imageListLarge.Images.Add(Resources.bookmark_up32);
            _imageListLarge.Images.Add(Resources.increaseFont32);
            _imageListLarge.Images.Add(Resources.reduceFont32p);

            _tools.ImageList = _imageListSmall;
            _toolSources.ImageIndex = 0;
            _toolTools.ImageIndex = 2;
            _toolColumns.ImageIndex = 4;
            _toolToggleMark.ImageIndex = 5;
            _toolNextMark.ImageIndex = 6;
            _toolPrevMark.ImageIndex = 7;
            _increaseFontSize.ImageIndex = 8;
            _reduceFontSize.ImageIndex = 9;

            // The lower panel's visibility drives the tools button's picture and texts in
            // _tabVisibleChanged, whichever code collapses it.
            _split.Panel2.VisibleChanged += _tabVisibleChanged;

            // Applies the font size saved in the settings; _resizeFont writes that same value
            // back.
            _resizeFont(_grid.GetFont(), Settings.Default.FontSize);

        }

        /// <summary>
        /// Столбцы для отображения
        /// </summary>
        internal ColumnData[] Columns
        {
            // Reads and writes the main grid's columns only, not those of the query tabs.
            get => _grid.CloneColumns;
            set => _grid.CloneColumns = value;
        }

        /// <summary>
        /// Null means the main grid; set by Grid_Enter, Tab_Selecting and Tab_MouseClick, cleared
        /// by Grid_Leave.
        /// </summary>
        private EventsGrid _activeGrid;

        /// <summary>
        /// Bit set recording which context menu item was clicked: 1 mark items, 2 columns, 4
        /// offset, 8 find next/previous, 16 base point; 0 means none.
        /// </summary>
        private int _contextClicked;

        private EventsGrid ActiveGrid
        {
            get => _activeGrid ?? _grid;
            set => _activeGrid = value;
        }

        /// <summary>
        /// The column buttons start disabled and are enabled only while the control holds focus
        /// (see OnEnter and OnLeave).
        /// </summary>
        private void EventsView_Load(object sender, EventArgs e)
        {

            Helper.SourcesPanelChanged += _sourcesPanelChanged;

            // Столбец невозможно выбрать
            _toolColumns.Tag = null;
            _toolColumns.Enabled = false;
            _menuColumn.Tag = null;
            _menuColumn.Enabled = false;
            // With no tabs this collapses the lower panel; any positive tab count shows it.
            ShowToolsPanel(_tab.TabCount);
        }

        /// <summary>
        /// Reapplies the localized texts after a language switch; each tab page's first control is
        /// its EventsGrid, as _changeListTabs builds it.
        /// </summary>
        internal void UpdateLanguage()
        {
            _grid.UpdateTextColumns();
            foreach (TabPage page in _tab.TabPages)
                ((EventsGrid)page.Controls[0]).UpdateTextColumns();

            var resources = new ComponentResourceManager(typeof(EventsView));
            resources.ApplyResources(_tools, "_tools");
            resources.ApplyResources(_toolSources, "_toolSources");
            resources.ApplyResources(_toolTools, "_toolTools");
            resources.ApplyResources(_toolColumns, "_toolColumns");
            resources.ApplyResources(_toolToggleMark, "_toolToggleMark");
            resources.ApplyResources(_toolNextMark, "_toolNextMark");
            resources.ApplyResources(_toolPrevMark, "_toolPrevMark");

            resources.ApplyResources(_menu, "_menu");
            resources.ApplyResources(_menuColumn, "_menuColumn");
            resources.ApplyResources(_menuMark, "_menuMark");
            resources.ApplyResources(_prevMark, "_prevMark");
            resources.ApplyResources(_nextMark, "_nextMark");
            resources.ApplyResources(_menuFindNext, "_menuFindNext");
            resources.ApplyResources(_menuFindPrev, "_menuFindPrev");
            resources.ApplyResources(_menuOffset, "_menuOffset");

            // ApplyResources sets the tools button's fixed designer text, so the text that depends
            // on whether the lower panel is collapsed is set again afterwards and listeners are
            // told the current state.
            _toolTools.ToolTipText = !_split.Panel2Collapsed ? Properties.Resources.LP_HideToolsTip : Properties.Resources.LP_ShowToolsTip;
            _toolTools.Text = !_split.Panel2Collapsed ? Properties.Resources.LP_HideTools : Properties.Resources.LP_ShowTools;
            ToolsPanelChanged?.Invoke(_toolTools, !_split.Panel2Collapsed);
        }

        /// <summary>
        /// Switches the tool strip between 20-pixel and 32-pixel icons and resizes the separators
        /// to the matching strip height.
        /// </summary>
        internal void LargeIcons(bool large)
        {
            _tools.ImageList = large ? _imageListLarge : _imageListSmall;

            var size = large ? new Size(10, 41) : new Size(6, 25);
            _toolSeparator1.Size = size;
            _toolSeparator2.Size = size;
        }

        /// <summary>
        /// Установка последней активной строки
        /// </summary>
        private void _restoreCurrent()
        {
            // An empty list forgets the selection so the property view is not given an event that
            // is no longer shown.
            if (_grid.Values.Length == 0)
            {
                _lastSelObject = null;
                _lastSelectedEvent = null;
                return;
            }

            // Обнуляем состояние курсоров, чтобы не сбивались с показом предыдущих событий
            _grid.SetCurrent(-1, -1);

            // Without a remembered event the cursor goes to the first row.
            if (_lastSelectedEvent == null)
            {
                // Выходим, при необходимости выделив первую строку
                _grid.SetCurrent(0, 0);
                return;
            }

            // Ищем последнее выбранное событие
            var index = -1;
            // Looks for the remembered event by reference; if it is gone, the row whose
            // DateWithOffset is closest in time is taken instead. Example: remembered at 10:00:05,
            // rows at 10:00:00 and 10:00:07 give distances of 5 s and 2 s, so row 1 wins. The
            // strict comparison keeps the earlier row when two distances are equal.
            var distance = long.MaxValue;
            var lastSelTime = _lastSelectedEvent.DateWithOffset;
            var events = _grid.Values;
            for (var i = 0; i < events.Length; i++)
            {
                var evt = events[i];
                if (evt == _lastSelectedEvent)
                {
                    index = i;
                    break; // Нашли
                }

                // Расчет временного расстояние
                var eventDistance = Math.Abs((evt.DateWithOffset - lastSelTime).Ticks);

                if (distance > eventDistance)
                {
                    // Это событие ближе, чем предыдущие
                    distance = eventDistance;
                    index = i;
                }
            }

            // Column 0 is used so the cursor starts in the first column.
            if (index >= 0 && index < events.Length)
                // Курсор на позицию
                _grid.SetCurrent(0, index);

        }

        /// <summary>
        /// Event under the main grid's cursor, used by _restoreCurrent to find the same or nearest
        /// event after the list is reloaded.
        /// </summary>
        private LogEvent _lastSelectedEvent;

        /// <summary>
        /// Property wrapper for the selected event; kept so Grid_Enter can republish it when focus
        /// returns.
        /// </summary>
        object _lastSelObject;
        private void Grid_ChangeCurrent(object sender, EventArgs e)
        {
            // Изменение выбранного события
            var curCell = _grid.CurCell;
            var events = _grid.Values;
            // Ignores cursor positions outside the list and moves onto the event already selected,
            // so no new LogEvtProperties is built for them.
            if (curCell.Y < 0 || curCell.Y >= events.Length || _lastSelectedEvent == events[curCell.Y])
                return;

            _lastSelectedEvent = events[curCell.Y];
            _lastSelObject = new LogEvtProperties(_lastSelectedEvent);
            // The property view is updated only while this control has focus; otherwise the object
            // waits in _lastSelObject until Grid_Enter.
            if (ContainsFocus)
                Helper.PropertyObject = _lastSelObject;
        }

        /// <summary>
        /// Shared by the main grid and every tab grid, so the grid that gains focus becomes the
        /// target of menu and toolbar actions.
        /// </summary>
        private void Grid_Enter(object sender, EventArgs e)
        {
            if (_lastSelObject != null)
                Helper.PropertyObject = _lastSelObject;

            ActiveGrid = (EventsGrid)sender;
        }

        private void Grid_Leave(object sender, EventArgs e)
        {
            ActiveGrid = null;
        }

        /// <summary>
        /// A tab page with no EventsGrid first control leaves ActiveGrid unchanged.
        /// </summary>
        private void Tab_Selecting(object sender, TabControlCancelEventArgs e)
        {
            if (e.TabPage?.Controls[0] is EventsGrid grid)
                ActiveGrid = grid;
        }

        /// <summary>
        /// Dispatches model changes by property name; other names are ignored.
        /// </summary>
        private void Model_ListChanged(object sender, PropertyChangeEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(LogModel.Events):
                    _changeListEvents((LogEventsDescription)e.Value);
                    break;
                case nameof(LogModel.Queries):
                    _changeListTabs((LogQueries)e.Value);
                    break;
                case nameof(LogModel.BasePoint):
                    _gridRedraw();
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Repaints the main grid and every tab grid, as dates shown relative to the base point
        /// change in all of them.
        /// </summary>
        private void _gridRedraw()
        {
            _grid.Redraw();
            foreach (TabPage page in _tab.TabPages)
                (page.Controls[0] as EventsGrid)?.Redraw();
        }

        /// <summary>
        /// Handler for the sources and books that _changeListEvents subscribes to.
        /// </summary>
        private void _sourcePropertyChange(object sender, PropertyChangeEventArgs e)
        {
            var redraw = false;
            switch (e.PropertyName)
            {
                case nameof(LogPlc.Offset):
                    // The reload runs on a worker task behind a progress bar; _changeListEvents
                    // marshals the grid update back to the UI thread, and the progress stop
                    // callback repaints the main grid.
                    Helper.ProgressStart(ProgressBarStyle.Continuous, 0, Resources.LP_UpdateEvents, true, 100);
                    // Обновление смещение в потоке
                    Task.Run(() =>
                    {
                        _changeListEvents(Helper.LogModel.Events);
                        Helper.ProgressStop(_ => { _grid.Invalidate(); }, null);
                    });
                    return;
                // Name and colour changes need only a repaint, not a reload.
                case nameof(LogPlc.Name):
                case nameof(LogPlc.ForeColor):
                case nameof(LogPlc.BackColor):
                    redraw = true;
                    break;
            }

            if (redraw)
                _grid.Redraw();
        }

        LogPlc[] _plcs = Array.Empty<LogPlc>();
        LogBook[] _books = Array.Empty<LogBook>();
        /// <summary>
        /// Can run on a worker thread (from _sourcePropertyChange), so only the grid assignment and
        /// cursor restore are marshalled to the UI thread.
        /// </summary>
        private void _changeListEvents(LogEventsDescription data)
        {
            // Отменяем подписку на изменения
            foreach (var plc in _plcs)
                plc.PropertyChange -= _sourcePropertyChange;
            foreach (var book in _books)
                book.PropertyChange -= _sourcePropertyChange;

            // Unsubscribing from the previous arrays first keeps each source subscribed once, and
            // no longer-shown source can trigger a reload.
            _plcs = data.Plcs;
            _books = data.Books;

            // Подписываемся на изменения
            foreach (var plc in _plcs)
                plc.PropertyChange += _sourcePropertyChange;
            foreach (var book in _books)
                book.PropertyChange += _sourcePropertyChange;

            // The array is cast to object so Invoke receives it as one argument; a LogEvent[]
            // alone would bind to Invoke's params object[] and be spread into separate arguments.
            if (InvokeRequired)
                Invoke(new Action<LogEvent[]>(events =>
                {
                    _grid.Values = events;
                    _restoreCurrent();
                }), (object)data.Events);
            else
            {
                _grid.Values = data.Events;
                _restoreCurrent();
            }
        }
        /// <summary>
        /// Edits the columns of whichever grid is active; the dialog title is suffixed with that
        /// grid's Text, which for tabs is the query name.
        /// </summary>
        private void _columnSettings(object sender, EventArgs e)
        {
            using var dlg = new ColumnsDialog();
            dlg.Text += " " + ActiveGrid.Text;
            dlg.UpdateColumn(ActiveGrid.CloneColumns);
            if (dlg.ShowDialog() == DialogResult.OK)
                ActiveGrid.CloneColumns = dlg.Columns;
        }

        protected override void OnEnter(EventArgs e)
        {
            _toolColumns.Enabled = true;
            _menuColumn.Enabled = true;
            base.OnEnter(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            _toolColumns.Enabled = false;
            _menuColumn.Enabled = false;
            base.OnLeave(e);
        }

        /// <summary>
        /// Keeps the sources button's picture and tooltip in step with the sources panel; a sender
        /// that is not a ToolStripItem is ignored.
        /// </summary>
        private void _sourcesPanelChanged(object sender, bool show)
        {
            if (!(sender is ToolStripItem tool))
                return;

            _toolSources.ImageIndex = show ? 0 : 1;
            _toolSources.ToolTipText = tool.Text;
        }

        /// <summary>
        /// Passing -1 toggles the panel in both cases.
        /// </summary>
        private void OnPanelChanging(object sender, EventArgs e)
        {
            if (sender == _toolSources)
                Helper.ShowSourcesPanel(-1);
            else
                ShowToolsPanel(-1);
        }

        /// <summary>
        /// Показать панель инструментов
        /// </summary>
        /// <param name="state">0 - скрыть, 1 - показать, отрицательное - обратить состояние</param>
        public void ShowToolsPanel(int state)
        {
            // With no tabs the panel is always collapsed. A negative state inverts the current
            // one: a collapsed panel (Panel2Collapsed true) gives show = true.
            var show = _tab.TabCount > 0 && (state < 0 ? _split.Panel2Collapsed : state != 0);
            _split.Panel2Collapsed = !show;
        }


        /// <summary>
        /// Raised with the tools button and whether the lower panel is shown.
        /// </summary>
        public event Action<object, bool> ToolsPanelChanged;

        private void _tabVisibleChanged(object sender, EventArgs e)
        {
            var show = ((Panel)sender).Visible;
            _toolTools.ImageIndex = show ? 2 : 3;
            _toolTools.ToolTipText = show ? Properties.Resources.LP_HideToolsTip : Properties.Resources.LP_ShowToolsTip;
            _toolTools.Text = show ? Properties.Resources.LP_HideTools : Properties.Resources.LP_ShowTools;
            ToolsPanelChanged?.Invoke(_toolTools, show);
        }

        #region Сontext menu

        /// <summary>
        /// (-100, -100) marks "no context cell"; any negative Y is treated that way in
        /// _menuFindCell.
        /// </summary>
        private Point _contextCellAddress = new Point(-100, -100);

        private void Menu_Opening(object sender, CancelEventArgs e)
        {
            // The hot cell is the one the menu was opened on; it is stored here because the
            // pointer may move before an item is clicked.
            _contextCellAddress = ActiveGrid.HotCell;
            _contextClicked = 0;

            // A date is read only when the cell holds a DateTime; MinValue then means "no date".
            var cur = ActiveGrid.CurCell;
            var curValue = DateTime.MinValue;
            if (cur.X >= 0)
            {
                object value = ActiveGrid.Value(cur.X, cur.Y);
                if (value is DateTime date)
                    curValue = date;
            }

            var contValue = DateTime.MinValue;
            if (_contextCellAddress.X >= 0)
            {
                object value = ActiveGrid.Value(_contextCellAddress.X, _contextCellAddress.Y);
                if (value is DateTime date)
                    contValue = date;
            }

            _menuOffset.Tag = null;
            // Offering an offset needs dates in both the current and the clicked cell. Example:
            // current 12:00:10 and clicked 12:00:04 give an offset of 00:00:06, stored with the
            // clicked row's plc for MenuOffset.
            if (curValue != DateTime.MinValue && contValue != DateTime.MinValue)
            {
                _menuOffset.Enabled = true;
                var offset = curValue - contValue;
                var plc = ActiveGrid.Value(_contextCellAddress.Y).File.Plc;
                _menuOffset.Tag = (offset, plc);
                _menuOffset.Text = $"{Properties.Resources.LP_SetOffset} {offset} {Properties.Resources.LP_SetOffsetTo} {plc.Name}";
            }
            else
            {
                _menuOffset.Text = Properties.Resources.LP_SetOffset;
                _menuOffset.Enabled = false;
            }

            // The base point is taken from the Date value of the clicked row, whichever date
            // column was clicked.
            if (contValue != DateTime.MinValue)
            {
                var basePoint = (DateTime) ActiveGrid.Values[_contextCellAddress.Y][LogEventValueType.Date];
                _menuBasePoint.Tag = basePoint;
                _menuBasePoint.Text = Properties.Resources.LP_SetBasePoint + " " + string.Format(Properties.Settings.Default.ColumnFormatDate, basePoint);
                _menuBasePoint.Enabled = true;
            }
            else
            {
                _menuBasePoint.Text = Properties.Resources.LP_SetBasePoint;
                _menuBasePoint.Enabled = false;
            }
        }

        /// <summary>
        /// Clears each piece of captured state unless the clicked item's bit says its handler still
        /// needs it.
        /// </summary>
        private void Menu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            if (_contextClicked == 0)
                _menu.Tag = null;

            if ((_contextClicked & 1) == 0)
                _contextCellAddress = new Point(-100, -100);

            if ((_contextClicked & 4) == 0)
                _menuOffset.Tag = null;

            if ((_contextClicked & 16) == 0)
                _menuBasePoint.Tag = null;
        }

        private void Menu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Disabled items leave the bits at 0, so Menu_Closed clears all captured state.
            _contextClicked = 0;
            if (!e.ClickedItem.Enabled)
                return;

            // Only the three mark items keep the context cell (bit 1); the toolbar mark buttons
            // never set it.
            _contextClicked |= e.ClickedItem == _menuMark || e.ClickedItem == _prevMark || e.ClickedItem == _nextMark ? 1 : 0;
            _contextClicked |= e.ClickedItem == _menuColumn ? 2 : 0;
            _contextClicked |= e.ClickedItem == _menuOffset ? 4 : 0;
            _contextClicked |= e.ClickedItem == _menuFindNext || e.ClickedItem == _menuFindPrev ? 8 : 0;
            _contextClicked |= e.ClickedItem == _menuBasePoint ? 16 : 0;

        }

        /// <summary>
        /// The stored offset only prefills the editor; the plc's Offset is changed only if the
        /// editor returns true.
        /// </summary>
        private void MenuOffset(object sender, EventArgs e)
        {
            if (_menuOffset.Tag == null)
                return;
            var offset = TimeOffset.Empty;
            (offset.Value, LogPlc plc) = (ValueTuple<TimeSpan, LogPlc>)_menuOffset.Tag;
            // The tag is cleared before the editor opens, so the stored offset is used once.
            _menuOffset.Tag = null;
            if (TimeOffsetEditor.GetTimeOffset(ref offset))
                plc.Offset = offset;
        }

        /// <summary>
        /// Works only with a date captured by Menu_Opening.
        /// </summary>
        private void MenuBasePoint(object sender, EventArgs e)
        {
            if (_menuBasePoint.Tag == null)
                return;

            Helper.LogModel.BasePoint = (DateTime) _menuBasePoint.Tag;
            _menuBasePoint.Tag = null;
        }

        /// <summary>
        /// Shared handler for toggling marks, jumping between marked rows and stepping through a
        /// tab's results, from both the context menu and the toolbar.
        /// </summary>
        private void _menuFindCell(object sender, EventArgs e)
        {
            // При вызове из меню _contextCellAddress будет содержать адрес ячейки
            var cell = _contextCellAddress;
            // The context row is consumed here so a later toolbar click does not reuse it.
            _contextCellAddress.Y = -100;

            if (ActiveGrid.IsEmpty)
                return;

            var events = ActiveGrid.Values;

            // The context cell is honoured only when a mark menu item was clicked; every other
            // caller falls back below.
            if ((_contextClicked & 1) == 0)
                cell.Y = -100;

            var pos = -1;
            // Fallback order: hot cell if both coordinates are valid, else the current cell, and
            // row 0 when neither has a row.
            if (cell.Y < 0)
            {
                // Окно вызвано не из меню
                // Привязка в курсору или ховеру
                cell = ActiveGrid.HotCell;

                if (cell.Y < 0 || cell.X < 0 )
                    cell = ActiveGrid.CurCell;

                if (cell.Y < 0)
                    cell.Y = 0;

                pos = cell.Y;
            }

            // Find next/previous steps through the selected tab's grid, not ActiveGrid, and wraps
            // around. Example with 4 rows: next from row 3 goes to 0, previous from row 0 goes to
            // 3, and no current row starts at 0. Without tabs the request falls through and moves
            // the cursor to the fallback row.
            if (_tab.TabCount != 0 && (sender == _menuFindPrev || sender == _menuFindNext))
            {
                // Поиск в закладке
                if (_tab.SelectedTab?.Controls[0] is not EventsGrid grid || (grid.Values?.Length ?? 0) == 0)
                    return;

                var cur = grid.CurCell;
                if (cur.Y < 0)
                    cur.Y = 0;
                else
                    cur.Y += sender == _menuFindPrev ? -1 : 1;
                if (cur.Y < 0)
                    cur.Y = grid.Values.Length - 1;
                else if (cur.Y >= grid.Values.Length)
                    cur.Y = 0;

                if (cur.X < 0)
                    cur.X = 0;
                grid.CurCell = cur;
                return;
            }


            // Обработка галочки или поиска строк с галочками
            if (sender == _menuMark || sender == _toolToggleMark)
            {
                // Toggles the mark on the event itself and repaints just that row.
                events[cell.Y].ToggleCheck();
                ActiveGrid.InvalidateRow(cell.Y);
                return;
            }

            // The search starts from the current row when it is on screen, otherwise from the
            // chosen cell's row.
            if (sender == _prevMark  || sender == _toolPrevMark)
                pos = _findMarkEvt(ActiveGrid,
                    ActiveGrid.IsVisible(ActiveGrid.CurCell.Y) ? ActiveGrid.CurCell.Y : cell.Y, -1);

            else if (sender == _nextMark || sender == _toolNextMark)
                pos = _findMarkEvt(ActiveGrid,
                    ActiveGrid.IsVisible(ActiveGrid.CurCell.Y) ? ActiveGrid.CurCell.Y : cell.Y, 1);

            // -1 means no marked row was found and the cursor stays put.
            if (pos != -1)
                ActiveGrid.SetCurrent(cell.X, pos);
        }

        /// <summary>
        /// Circular search for the next checked event in direction d (+1 or -1), excluding the
        /// start row. Example: 5 rows, pos 3, d +1 visits 4, 0, 1, 2 and stops back at 3. Returns
        /// -1 for an empty list or when no other row is checked.
        /// </summary>
        private static int _findMarkEvt(EventsGrid grid, int pos, int d)
        {
            var items = grid.Values;
            int count;
            if (items == null || (count = items.Length) <= 0)
                return -1;

            // Adding count before the modulo keeps the index non-negative: pos 0, d -1, count 5
            // gives 4.
            var i = (pos + d + count) % count;
            while (i != pos)
            {
                if (items[i].Checked)
                    return i; // Элемент найден

                i = (i + d + count) % count;
            }

            return -1;
        }

        #endregion

        #region Tabs

        /// <summary>
        /// Изменения критериев просмотра
        /// </summary>
        /// <param name="queries"></param>
        private void _changeListTabs(LogQueries queries)
        {
            // Model changes can arrive off the UI thread, so the method re-invokes itself there
            // before touching the tabs.
            if (InvokeRequired)
            {
                Invoke(new Action<LogQueries>(_changeListTabs), queries);
                return;
            }

            try
            {
                foreach (var query in queries.Queries)
                {
                    var page = _findPage(query);
                    if (page != null)
                    {
                        // A dirty, empty or unchecked query loses its page; removing it raises
                        // Tab_ControlRemoved, which saves the columns and detaches the grid before
                        // the page is disposed.
                        if (query.IsDirty || query.IsEmpty || !query.Checked)
                        {
                            // Закладка изменилась или не проверяется
                            _tab.TabPages.Remove(page);
                            page.Dispose();
                        }
                        else if (page.Controls[0] is EventsGrid tabGrid && tabGrid.Values != query.Result.Events)
                            tabGrid.Values = query.Result.Events;
                        continue;
                    }

                    // New pages are created only for queries that are checked and not empty.
                    if (query.IsEmpty || !query.Checked)
                        continue;

                    // Создаем закладку
                    page = new TabPage(query.Name) {Tag = query};

                    // Every tab grid shares the view's context menu and carries its query in Tag,
                    // so menu actions go through ActiveGrid.
                    var grid = new EventsGrid
                    {
                        Dock = DockStyle.Fill,
                        ContextMenuStrip = _menu,
                        Tag = query,
                        Text = query.Name
                    };
                    grid.ChangeCurrent += EventsGrid_ChangeCurrent;
                    grid.LogEventChecked += EventsGrid_LogEventChecked;
                    grid.Enter += Grid_Enter;
                    grid.Leave += Grid_Leave;
                    page.Controls.Add(grid);
                    // The page holds its grid before it joins the tabs, since Mono selects a first
                    // page as it is added and Tab_Selecting reads the grid.
                    _tab.TabPages.Add(page);
                    query.PropertyChange += Query_PropertyChange;

                    // A query with no stored columns takes a copy of the main grid's columns and
                    // keeps it, so its layout is stored from then on.
                    var columns = query.Columns;
                    if (columns == null || columns.Length == 0)
                        query.Columns = columns = _grid.CloneColumns;
                    grid.CloneColumns = columns;
                    grid.Values = query.Result.Events;
                }

                // Shows the lower panel when tabs exist, collapses it when none are left.
                ShowToolsPanel(_tab.TabCount);
            }
            catch (Exception ex)
            {
                Helper.ShowException(ex);
            }
        }

        /// <summary>
        /// Writes each tab grid's current columns back to its query; each page's Tag is the
        /// LogQuery set in _changeListTabs.
        /// </summary>
        internal void UpdateTabColumns()
        {
            foreach(TabPage page in _tab.TabPages)
                ((LogQuery)page.Tag).Columns = ((EventsGrid) page.Controls[0]).CloneColumns;
        }

        /// <summary>
        /// Runs for every page removed from the tabs, whether by query changes or by
        /// Query_PropertyChange.
        /// </summary>
        private void Tab_ControlRemoved(object sender, ControlEventArgs e)
        {
            // Закрывается закладка
            var page = (TabPage) e.Control;
            var query = (LogQuery) page.Tag;
            page.Tag = null;
            query.PropertyChange -= Query_PropertyChange;
            // The grid's columns are saved to the query before it is detached, so a recreated tab
            // shows the same layout.
            if (page.Controls[0] is EventsGrid grid)
            {
                query.Columns = grid.CloneColumns;
                grid.Tag = null;
                grid.ChangeCurrent -= EventsGrid_ChangeCurrent;
                grid.LogEventChecked -= EventsGrid_LogEventChecked;
                grid.Values = null;
            }

            // The panel stays shown only when more than one page is counted at this point.
            ShowToolsPanel(_tab.TabCount > 1 ? 1 : 0);
        }

        /// <summary>
        /// Repaints the main grid's row for an event checked in a tab.
        /// </summary>
        private void EventsGrid_LogEventChecked(object sender, LogEventCheckedEventArgs e)
        {
            var changed = ((EventsGrid) sender).Value(e.ItemIndex);
            // An event's Index is taken as its row in the main grid; the reference check confirms
            // that row still holds that event before repainting. Example: Index 42 and
            // _grid.Values[42] is the same object, so row 42 is repainted.
            var vi = (int) changed.Index;
            var events = _grid.Values;
            if (vi >= 0 && vi < events.Length && changed == events[vi])
                _grid.InvalidateRow(vi);
        }

        /// <summary>
        /// Moves the main grid's cursor to the event selected in a tab, using the same Index and
        /// reference check as EventsGrid_LogEventChecked.
        /// </summary>
        private void EventsGrid_ChangeCurrent(object sender, EventArgs e)
        {
            // Изменение выбранного события
            var grid = (EventsGrid) sender;
            var curCell = grid.CurCell;
            var evt = grid.Value(curCell.Y);
            var vi = (int)evt.Index;
            var events = _grid.Values;
            if (vi >= 0 && vi < events.Length && evt == events[vi])
                _grid.SetCurrent(-1, vi);
        }

        /// <summary>
        /// Linear search by reference on the page Tag; returns null when the query has no page.
        /// </summary>
        private TabPage _findPage(LogQuery query)
        {
            return _tab.TabPages.Cast<TabPage>().FirstOrDefault(p => p.Tag == query);
        }

        /// <summary>
        /// Keeps a query's page in step with the query: renames the tab, or removes it when the
        /// query is disposed.
        /// </summary>
        private void Query_PropertyChange(object sender, PropertyChangeEventArgs e)
        {
            var query = (LogQuery) sender;
            var page = _findPage(query);
            switch (e.PropertyName)
            {
                case nameof(LogQuery.Name):
                    // На Redo изменим
                    if (page != null)
                        page.Text = query.Name;
                    break;
                // The whole object is reported under the type's own name; only the Dispose action
                // closes the page.
                case nameof(LogQuery):
                    // Обнуление или установка существующего
                    // На Redo закроем закладку
                    if (e.Action == PropertyChangeAction.Dispose && page != null)
                        _tab.TabPages.Remove(page);
                    break;
            }
        }

        /// <summary>
        /// Tabs are owner-drawn; text on unselected tabs is raised by 2 pixels, selected tabs are
        /// drawn in place.
        /// </summary>
        private void Tab_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            var page = _tab.TabPages[e.Index];
            var rect = _tab.GetTabRect(e.Index);
            rect.Y += (e.State & DrawItemState.Selected) == 0 ? -2 : 0;
            TextRenderer.DrawText(e.Graphics, page.Text, _tab.Font, rect, e.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Clicking the tab strip makes the selected tab's grid the target of menu actions.
        /// </summary>
        private void Tab_MouseClick(object sender, MouseEventArgs e)
        {
            if (_tab.SelectedTab?.Controls[0] is EventsGrid grid)
                ActiveGrid = grid;
        }

        /// <summary>
        /// Copies the cell under the pointer, or the current cell when the hot cell's column is
        /// below 1; the clipboard is cleared first, so an empty value leaves it empty.
        /// </summary>
        private void MenuCopyCell_Click(object sender, EventArgs e)
        {
            var cell = ActiveGrid.HotCell;
            if (cell.X< 1)
                cell = ActiveGrid.CurCell;
            Clipboard.Clear();
            var value = ActiveGrid.FormatedValue(cell.X, cell.Y);
            if (!string.IsNullOrEmpty(value))
                Clipboard.SetText(value);
        }

        /// <summary>
        /// Copies the selected rows as text: visible columns joined by tabs, each row ending with
        /// "\n".
        /// </summary>
        private void MenuCopyRows_Click(object sender, EventArgs e)
        {
            var sb = new StringBuilder();

            var grid = ActiveGrid;
            foreach (int index in grid.SelectedIndices)
            {
                foreach (ColumnData column in grid.ColumnHeaderCollection)
                {
                    if (!column.Visible)
                        continue;

                    sb.Append(column.FormatedValue(grid.Values[index]));
                    sb.Append("\t");
                }


                // Drops the tab after the row's last column.
                sb.Remove(sb.Length - 1, 1); // Последний tab не нужен
                sb.Append("\n");
            }

            Clipboard.Clear();
            if (sb.Length > 0)
                Clipboard.SetText(sb.ToString());
        }

        /// <summary>
        /// Attached to the main grid and to the view itself. Up and Down move one row within the
        /// list's bounds; Ctrl+Shift+Insert copies rows, Ctrl+Insert copies the cell.
        /// </summary>
        private void Grid_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Down: // Смещение в конец
                    if (ActiveGrid.CurCell.Y + 1 <= ActiveGrid.Values.Length - 1)
                        ActiveGrid.CurCell = new Point(ActiveGrid.CurCell.X, ActiveGrid.CurCell.Y + 1);
                    break;
                case Keys.Up: // Смещение в начало
                    if (ActiveGrid.CurCell.Y - 1 >= 0)
                        ActiveGrid.CurCell = new Point(ActiveGrid.CurCell.X, ActiveGrid.CurCell.Y - 1);
                    break;
                case Keys.Insert:
                    // Both modifiers are tested first, because the Ctrl-only test would also match
                    // Ctrl+Shift.
                    if ((e.KeyData & (Keys.Shift | Keys.Control)) == (Keys.Shift | Keys.Control))
                        MenuCopyRows_Click(null,null);
                    else if ((e.KeyData & Keys.Control) == Keys.Control)
                        MenuCopyCell_Click(null, null);
                    break;
            }
        }

        /// <summary>
        /// Увеличение шрифта на 1
        /// </summary>
        private void _increaseFontSize_Click(object sender, EventArgs e)
        {
            // Steps by 1 point while below the maximum; a size already at or past 70.25 stays
            // unchanged.
            var font = _grid.GetFont();
            if (font.Size < _maximumFontSize)
                _resizeFont(font, font.Size + 1F);
        }

        /// <summary>
        /// Уменьшение шрифта на одну единицу
        /// </summary>
        private void _reduceFontSize_Click(object sender, EventArgs e)
        {
            // Steps down by 1 point while above the minimum. Example: 9.25 goes to 8.25, after
            // which reducing does nothing.
            var font = _grid.GetFont();
            if (font.Size > _minimumFontSize)
                _resizeFont(font, font.Size - 1F);
        }

        /// <summary>
        /// Установка шрифта таблицы с сохранением размера в настройках программы
        /// </summary>
        /// <param name="font">Шрифт</param>
        /// <param name="resize">Новый размер шрифта</param>
        private void _resizeFont(Font font, float resize)
        {
            // Only the family and size are used, so the new font has the default regular style;
            // only the main grid is resized, and the size is stored in Settings.Default.FontSize.
            _grid.SetFont(new Font(font.FontFamily, resize));
            Settings.Default.FontSize = resize;
        }

        /// <summary>
        /// Минимальный шрифт в таблице
        /// </summary>
        private readonly float _minimumFontSize = 8.25F;

        /// <summary>
        /// Максимальный шрифт в таблице
        /// </summary>
        private readonly float _maximumFontSize = 70.25F;
        #endregion
    }
}
