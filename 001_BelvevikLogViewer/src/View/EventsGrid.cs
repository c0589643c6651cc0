/*
 * Shows an array of log events in an owner-drawn virtual ListView that builds rows only on
 * request, keeping them in a cache for one row range plus a single spare slot. EventsGrid owns the
 * array and exposes it. The inner EventListView reads that array through its Owner field and calls
 * back into Owner to raise the current-cell, hot-cell, checked and selection events. The list
 * tracks a current cell and a hot cell, with -1 meaning none, and paints both itself. Column 0 is
 * a state column that shows a check image and always stays first in display order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using Belvevik.LogViewer.Model.Event;
using Belvevik.LogViewer.Properties;

namespace Belvevik.LogViewer.View
{
	internal sealed class EventListView : ListView
	{
		/// <summary>
		/// Set by the EventsGrid constructor. Most methods here dereference it to reach the values,
		/// so it must be set before any row is requested.
		/// </summary>
		internal EventsGrid Owner;
		/// <summary>
		/// X is a column Index, taken from a sub-item's Tag, and Y is a row. Both are -1 when there
		/// is no current cell. Point is a struct, so its fields are changed in place.
		/// </summary>
		internal Point CurCell = new Point(-1, -1);
		/// <summary>
		/// The cell under the mouse, stored the same way as CurCell.
		/// </summary>
		internal Point HotCell = new Point(-1, -1);

		/// <summary>
		/// OnDrawSubItem picks images from this list by index 0 to 3, in the order the states are
		/// passed here.
		/// </summary>
		private readonly ImageList _markImageList;
		/// <summary>
		/// Holds one brush per background color, reused on every paint.
		/// </summary>
		private readonly Dictionary<Color, SolidBrush> _brushes = new Dictionary<Color, SolidBrush>();

		/// <summary>
		/// _begCache and _endCache are the inclusive range of rows held in _cache. Both are -1 when
		/// nothing is cached.
		/// </summary>
		private int _begCache = -1;
		private int _endCache = -1;
		/// <summary>
		/// _lastItemIndex and _lastItem keep the one row most recently built outside the cached
		/// range.
		/// </summary>
		private int _lastItemIndex = -1;
		private ListViewItem[] _cache;
		private ListViewItem _lastItem;
		/// <summary>
		/// The selection saved on a right mouse-down, given back on mouse-up.
		/// </summary>
		private int[] _rightClickSelection;

		internal const int MinWidthColumnState = 17;
		/// <summary>
		/// These are the Win32 message codes for a right-button press and a right-button
		/// double-click.
		/// </summary>
		private const int WM_RBUTTONDOWN = 0x204;
		private const int WM_RBUTTONDBLCLK = 0x206;

		internal EventListView()
		{
			_markImageList = new ImageList().AddTreeStateImages(
				CheckBoxState.UncheckedNormal, CheckBoxState.MixedNormal,
				CheckBoxState.UncheckedHot, CheckBoxState.MixedHot);
			DoubleBuffered = true;

			Columns.AddRange(new ColumnHeader[] {
				new ColumnData(LogEventValueType.Index),
				new ColumnData(LogEventValueType.Date),
				new ColumnData(LogEventValueType.Text),
				new ColumnData(LogEventValueType.Priority)
			});
		}

		internal void UpdateValues()
		{
			ClearCache();

			// The cache and the last item are dropped before resizing because they hold the old
			// values.
			// Columns fit their content when there are rows and fit their header text otherwise.
			VirtualListSize = Owner?._values?.Length ?? 0;
			// For example, with 0 events the columns are sized to their headers, and with 200
			// events they are sized to their content.
			_autoResizeColumns(VirtualListSize > 0 ? ColumnHeaderAutoResizeStyle.ColumnContent : ColumnHeaderAutoResizeStyle.HeaderSize);
		}
		/// <summary>
		/// Only visible columns are resized. A header "Date" gets its measured text width plus 15
		/// pixels of padding.
		/// </summary>
		private void _autoResizeColumns(ColumnHeaderAutoResizeStyle style)
		{
			// With no rows the header text is measured here: Mono measures an empty virtual list
			// through its items, which throws.
			foreach (var col in Columns.Cast<ColumnData>().Where(col => col.Visible))
				if (style == ColumnHeaderAutoResizeStyle.HeaderSize)
					col.Width = TextRenderer.MeasureText(col.Text, Font).Width + 15;
				else
					col.AutoResize(style);
		}

		/// <summary>
		/// Replaces all columns with clones of cols. If cols does not start with an Index column, a
		/// narrow unnamed state column is put first. For example, [Date, Text] becomes [State,
		/// Date, Text].
		/// </summary>
		internal void SetCloneColumns(ColumnData[] cols)
		{
			// The list is emptied and the cache dropped before the columns change, so no row is
			// built against a half-rebuilt column set.
			VirtualListSize = 0;
			Columns.Clear();
			ClearCache();
			if (cols == null || cols.Length == 0 || cols[0].ValueType != LogEventValueType.Index)
			{
				Columns.Add(new ColumnData(LogEventValueType.Index)
				{
					Width = MinWidthColumnState,
					TextAlign = HorizontalAlignment.Center,
					Name = "State", Text = ""
				});
			}
			if (cols != null)
				// Mono keeps an automatic width as -1 and measures it through the items, which an
				// empty virtual list cannot do; such a column gets a width here and is measured
				// again below.
				Columns.AddRange((from col in cols select (ColumnHeader)col.Clone())
					.Select(col => { col.Width = col.Width < 0 ? MinWidthColumnState : col.Width; return col; }).ToArray());
			VirtualListSize = Owner._values?.Length ?? 0;
			_autoResizeColumns(VirtualListSize > 0 ? ColumnHeaderAutoResizeStyle.ColumnContent : ColumnHeaderAutoResizeStyle.HeaderSize);
			Invalidate(ClientRectangle);
		}
		/// <summary>
		/// Returns clones sorted by display order, so passing them back to SetCloneColumns keeps
		/// the order the user arranged.
		/// </summary>
		public ColumnData[] GetCloneColumns()
		{
			var res = new ColumnData[Columns.Count];
			var i = 0;
			foreach (ColumnData col in Columns)
				res[i++] = (ColumnData)col.Clone();
			Array.Sort(res, (x, y) => x.DisplayIndex - y.DisplayIndex);
			return res;
		}

		/// <summary>
		/// The two right-button messages do not reach the base ListView. A press first moves the
		/// hot cell to the clicked cell. Both messages are then handled by the owning UserControl's
		/// WndProc.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				case WM_RBUTTONDOWN:
					// LParam packs x in its low 16 bits and y in its high 16 bits. For example,
					// 0x00280010 gives x=16 and y=40.
					var pt = m.LParam.ToInt32();
					var ht = HitTest(pt & 0xFFFF, (int)((uint)pt >> 16));
					_itemHotChange(ht.Item, ht.SubItem);
					Owner.OnWndProc(ref m);
					break;
				case WM_RBUTTONDBLCLK:
					Owner.OnWndProc(ref m);
					break;
				default:
					base.WndProc(ref m);
					break;
			}
		}
		/// <summary>
		/// Builds one sub-item per column, placed at that column's Index. The Tag holds the same
		/// index, and HotCell and CurCell read X from it. Per-sub-item colors apply only because
		/// UseItemStyleForSubItems is false.
		/// </summary>
		private ListViewItem _createItem(int row)
		{
			var value = Owner._values[row];
			var subItems = new ListViewItem.ListViewSubItem[Columns.Count];
			foreach (ColumnData col in Columns)
			{
				var i = col.Index;
				subItems[i] = new ListViewItem.ListViewSubItem
				{
					Tag = i, Text = col.FormatedValue(value),
					ForeColor = col.ForeColor(value, ForeColor),
					BackColor = col.BackColor(value, BackColor)
				};
			}
			return new ListViewItem(subItems, -1) { UseItemStyleForSubItems = false };
		}

		internal void ClearCache()
		{
			_begCache = -1; _endCache = -1; _lastItemIndex = -1;
			_cache = null;
			_lastItem = null;
		}
		protected override void OnCacheVirtualItems(CacheVirtualItemsEventArgs e)
		{
			// A range already covered is kept. For example, with rows 10..30 cached, a request for
			// 15..25 returns at once, but a request for 25..40 rebuilds 16 new items.
			if (_begCache <= e.StartIndex && e.EndIndex <= _endCache)
				return;

			_begCache = e.StartIndex;
			_endCache = e.EndIndex;
			_cache = new ListViewItem[_endCache - _begCache + 1];
			for (var i = 0; i < _cache.Length; i++)
				_cache[i] = _createItem(i + _begCache);
		}
		/// <summary>
		/// Looks in the range cache first, then in the single last-item slot. Only if both miss
		/// does it build the row and remember it in that slot.
		/// </summary>
		protected override void OnRetrieveVirtualItem(RetrieveVirtualItemEventArgs e)
		{
			if (_begCache <= e.ItemIndex && e.ItemIndex <= _endCache)
				e.Item = _cache[e.ItemIndex - _begCache];
			else 
			if (_lastItemIndex == e.ItemIndex)
				e.Item = _lastItem;
			else 
			if (e.Item == null)
				e.Item = _lastItem = _createItem(_lastItemIndex = e.ItemIndex);
		}

		/// <summary>
		/// A row outside the values clears the current cell. If the row is not fully visible, the
		/// list scrolls so the row sits about mid-view.
		/// </summary>
		public void SetCurrent(int x, int y)
		{
			ListViewItem item = null; ListViewItem.ListViewSubItem subItem = null;
			if (y >= 0 && y < Owner._values.Length)
			{
				item = Items[y];
				if (x >= 0 && x < Columns.Count)
					subItem = item.SubItems[x];
			}
			_setCurrent(item, subItem, false, false);
			if (item != null && !(TopItem.Index <= item.Index && ClientRectangle.Bottom >= item.Bounds.Bottom))
			{
				// For example, a 400-pixel view with 20-pixel rows gives 400/40 = 10, so row 50
				// makes row 40 the top.
				var newTopIdx = item.Index - ClientRectangle.Height / (2 * item.Bounds.Height);
				if (newTopIdx < 0)
					newTopIdx = 0;
				TopItem = Items[newTopIdx];
			}
		}
		internal void InvalidateRow(int row)
		{
			if (row >= 0 && row < VirtualListSize)
				Invalidate(Items[row].Bounds);
		}
		/// <summary>
		/// Moves the current cell, updates the selection, and repaints the union of every row that
		/// changed. Without Ctrl, all rows are deselected first. With Shift, the old current row is
		/// kept and the range is added.
		/// </summary>
		private void _setCurrent(ListViewItem item, ListViewItem.ListViewSubItem subItem, bool addCtrl, bool addShift)
		{
			var curCellY = CurCell.Y; var rect = Rectangle.Empty;
			if (item != null)
			{
				rect = item.Bounds;
				CurCell.X = subItem?.Tag as int? ?? -1;
				CurCell.Y = item.Index;
			}
			else
			{
				CurCell.X = -1;
				CurCell.Y = -1;
			}
			if (curCellY >= 0 && curCellY < Owner._values.Length)
			{
				rect = rect.IsEmpty ? Items[curCellY].Bounds : Rectangle.Union(rect, Items[curCellY].Bounds);
				if (!addCtrl)
					for (var i = SelectedIndices.Count - 1; i >= 0; i--)
					{
						var idx = SelectedIndices[i];
						var itm = Items[idx];
						if (!(addShift && curCellY == idx))
							SelectedIndices.Remove(idx);
						rect = Rectangle.Union(rect, itm.Bounds);
					}
			}
			if (item != null)
			{
				if (addShift && curCellY >= 0)
				{
					// With old row 5 and new row 9, end=10 and start=5, so rows 5..9 are added.
					// With old 9 and new 5, rows 5..8 are added and row 9 stays selected. With old
					// 0, new 500 and a limit of 100, only rows 401..500 are added.
					var end = Math.Max(curCellY, CurCell.Y + 1);
					var start = Math.Max(Math.Min(CurCell.Y, curCellY), end - Settings.Default.MaxSelectedEvents);
					for (var i = start; i < end; i++)
					{
						SelectedIndices.Add(i);
						rect = Rectangle.Union(rect, Items[i].Bounds);
					}
				}
				else
					SelectedIndices.Add(CurCell.Y);
				FocusedItem = item;
			}
			else
				FocusedItem = null;

			// Only the visible part is repainted. Listeners are told after the selection and focus
			// have settled.
			rect.Intersect(ClientRectangle);
			Invalidate(rect);
			Owner.OnChangeCurrent();
		}
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Under Mono the rows take the mouse through an inner control, past WndProc, and it
			// selects on a right-click; the selection before the click is given back on release.
			if (e.Button == MouseButtons.Right)
				_rightClickSelection = SelectedIndices.Cast<int>().ToArray();
			base.OnMouseDown(e);
		}
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			// The saved selection is put back before anything else. Only a left button goes
			// further.
			if (e.Button == MouseButtons.Right && _rightClickSelection != null)
			{
				SelectedIndices.Clear();
				foreach (var idx in _rightClickSelection)
					SelectedIndices.Add(idx);
				_rightClickSelection = null;
			}
			if (e.Button != MouseButtons.Left) return;

			var htInfo = HitTest(e.Location);
			if (htInfo.Item == null) return;

			// A click on the check image toggles that event and raises LogEventChecked without
			// moving the current cell. Only the state-column strip of that row is repainted.
			if (htInfo.Location == ListViewHitTestLocations.StateImage)
			{
				var idx = htInfo.Item.Index;
				Owner._values[idx].ToggleCheck();
				Owner.OnLogEventChecked(new LogEventCheckedEventArgs(idx, Owner._values[idx]));

				var rect = htInfo.SubItem.Bounds;
				rect.X = 0; rect.Width = Columns[0].Width;
				Invalidate(rect);
			}
			else
			{
				var keys = ModifierKeys;
				_setCurrent(htInfo.Item, htInfo.SubItem, keys.HasFlag(Keys.Control), keys.HasFlag(Keys.Shift));
			}
		}

		/// <summary>
		/// Both the old and the new hot cell are repainted, together with their row's state-column
		/// strip, because the check image changes on the hot row. The old row is skipped if it is
		/// now past the list's end. Nothing happens and no ChangeHot is raised if the cell did not
		/// change.
		/// </summary>
		private void _itemHotChange(ListViewItem hotItem, ListViewItem.ListViewSubItem hotSubItem)
		{
			var oldHotCell = HotCell;
			HotCell.Y = hotItem?.Index ?? -1;
			HotCell.X = hotSubItem?.Tag as int? ?? -1;

			var changed = false;
			var rect = Rectangle.Empty;
			if (oldHotCell.Y >= 0)
			{
				if (HotCell.Y != oldHotCell.Y || HotCell.X != oldHotCell.X)
				{
					changed = true;
					if (oldHotCell.Y < VirtualListSize)
					{
						var item = Items[oldHotCell.Y];
						rect = item.Bounds;
						rect.X = 0;
						rect.Width = Columns[0].Width;
						if (oldHotCell.X >= 0)
							rect = Rectangle.Union(rect, item.SubItems[oldHotCell.X].Bounds);
					}
				}
			}
			if (hotItem != null && HotCell.Y >= 0)
				if (HotCell.Y != oldHotCell.Y || HotCell.X != oldHotCell.X)
				{
					changed = true;
					var hot = hotItem.Bounds;
					hot.X = 0;
					hot.Width = Columns[0].Width;
					if (hotSubItem != null && HotCell.X >= 0)
						hot = Rectangle.Union(hot, hotSubItem.Bounds);

					rect = rect.IsEmpty ? hot : Rectangle.Union(rect, hot);
				}

			if (!changed) return;

			Owner.OnChangeHot();
			rect.Intersect(ClientRectangle);
			if (!rect.IsEmpty)
				Invalidate(rect);
		}
		protected override void OnMouseLeave(EventArgs e)
		{
			// A leave reported while the pointer is still inside the rows area, from the top row's
			// top edge down, is ignored and the hot cell is kept.
			var topItem = TopItem;
			if (topItem != null)
			{
				var rect = ClientRectangle;
				rect.Y = topItem.Bounds.Y; rect.Height -= rect.Y;
				if (rect.Contains(PointToClient(MousePosition)))
					return;
			}
			_itemHotChange(null, null);
			base.OnMouseLeave(e);
		}
		protected override void OnLeave(EventArgs e)
		{
			_itemHotChange(null, null);
			base.OnLeave(e);
		}
		protected override void OnMouseMove(MouseEventArgs e)
		{
			var ht = HitTest(e.Location);
			_itemHotChange(ht.Item, ht.SubItem);
			base.OnMouseMove(e);
		}
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			Invalidate();
		}
		protected override void OnColumnReordered(ColumnReorderedEventArgs e)
		{
			// Any move from or to display position 0 is cancelled, so the state column stays
			// first.
			if (e.OldDisplayIndex == 0 || e.NewDisplayIndex == 0)
			{
				e.Cancel = true;
				return;
			}
			base.OnColumnReordered(e);
		}

		protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
		{
			// A state column dragged to zero width is set back to MinWidthColumnState.
			if (e.ColumnIndex == 0 && Columns[0].Width <= 0)
				Columns[0].Width = MinWidthColumnState;
			e.DrawDefault = true;
			base.OnDrawColumnHeader(e);
		}

		protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
		{
			// Handlers of the DrawSubItem event can clear DrawDefault to take over painting.
			// Otherwise this method paints the background, the check image, the text and the
			// current-cell border itself.
			e.DrawDefault = true;
			base.OnDrawSubItem(e);
			if (!e.DrawDefault) return;

			Rectangle rect;
			e.DrawDefault = false;
			var foreColor = SystemColors.HighlightText;
			var isHotCell = HotCell.X == e.ColumnIndex && HotCell.Y == e.ItemIndex;
			var isCurCell = CurCell.X == e.ColumnIndex && CurCell.Y == e.ItemIndex;
			var isCurRow = e.Item.Index == CurCell.Y;
			// The hot cell uses HotTrack even inside the current row. The rest of the current row
			// uses Highlight. In column 0, the fill starts after the image area.
			if (isHotCell || isCurRow)
			{
				rect = e.Bounds;
				if (e.ColumnIndex == 0)
				{
					var size = _markImageList.ImageSize;
					rect.X += size.Width + 1;
					rect.Width -= size.Width + 1;
				}

				Brush brush;
				if (isHotCell)
					brush = SystemBrushes.HotTrack;
				else
					brush = SystemBrushes.Highlight;
				e.Graphics.FillRectangle(brush, rect);
			}
			else
			{
				foreColor = e.SubItem.ForeColor;
				SolidBrush brush;
				if (_brushes.ContainsKey(e.SubItem.BackColor))
					brush = _brushes[e.SubItem.BackColor];
				else
					_brushes.Add(e.SubItem.BackColor, brush = new SolidBrush(e.SubItem.BackColor));
				e.Graphics.FillRectangle(brush, e.Bounds);
			}
			rect = e.Bounds;
			rect.X += 2;
			if (e.ColumnIndex == 0)
			{
				var size = this._markImageList.ImageSize;
				var isChecked = Owner._values[e.ItemIndex].Checked;
				// A hot row shows image 3 when checked and 2 when unchecked. Other rows show image
				// 1 when checked and nothing when unchecked. Only the row is checked for hot, not
				// the column.
				var indexImage = HotCell.Y == e.ItemIndex ? isChecked ? 3 : 2 : isChecked ? 1 : -1;
				if (indexImage >= 0)
					e.Graphics.DrawImage(_markImageList.Images[indexImage], rect.Left, rect.Y + (rect.Height - size.Height) / 2 + 1, size.Width, size.Height);

				// Together with the +2 before and the +1 below, the text starts the image width
				// plus 1 pixel into the cell.
				rect.X += size.Width - 2;
				rect.Width -= size.Width - 2;
			}
			rect.X += 1;
			TextRenderer.DrawText(e.Graphics, e.SubItem.Text, e.SubItem.Font, rect, foreColor,
				TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter);

			if (!isCurCell) return;

			rect.X -= 2; rect.Width -= 1; rect.Height -= 1;
			ControlPaint.DrawBorder3D(e.Graphics, rect, Border3DStyle.Flat);
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			Owner.OnSelectedIndexChanged(e);
		}
		protected override void OnItemSelectionChanged(ListViewItemSelectionChangedEventArgs e)
		{
			Owner.OnItemSelectionChanged(e);
		}

		/// <summary>
		/// The base is not called. The key goes to the UserControl's OnPreviewKeyDown instead,
		/// which raises EventsGrid's PreviewKeyDown event.
		/// </summary>
		protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
		{
			Owner.OnPreviewKey(e);
		}
	}

	public partial class EventsGrid : UserControl
	{
		/// <summary>
		/// The grid reads this field directly. Only assigning through Values resizes the list and
		/// drops cached rows.
		/// </summary>
		internal LogEvent[] _values;
		public LogEvent[] Values { get => _values;
			set
			{
				_values = value;
				_grid.UpdateValues();
			}
		}
		/// <summary>
		/// Point is a struct, so the caller gets a copy and not the live cell.
		/// </summary>
		public Point HotCell { get => _grid.HotCell; }
		public Point CurCell { get => _grid.CurCell;
			set => SetCurrent(value.X, value.Y);
		}

		public ColumnData[] CloneColumns {
			get => _grid.GetCloneColumns();
			set => _grid.SetCloneColumns(value);
		}

		public ListView.ColumnHeaderCollection ColumnHeaderCollection { get => _grid.Columns; }
		public ListView.SelectedIndexCollection SelectedIndices { get => _grid.SelectedIndices; }

		public bool IsEmpty { get => _values == null || _values.Length == 0; }

		public EventsGrid()
		{
			InitializeComponent();
			_grid.Owner = this;
		}

		internal LogEvent Value(int row)
		{
			if (_values == null || row < 0 || row >= _values.Length)
				return null;

			return _values[row];
		}
		/// <summary>
		/// An x below zero returns the whole event. Otherwise it returns the event's value for that
		/// column's type. Rows outside the values give null.
		/// </summary>
		internal object Value(int x, int y)
		{
			object result = null;
			if (_values != null && y >= 0 && y < _values.Length && x < _grid.Columns.Count)
				result = x < 0 ? _values[y] : _values[y][((ColumnData)_grid.Columns[x]).ValueType];
			return result;
		}
		/// <summary>
		/// Follows the same rules as Value(x, y), but returns text: ToString of the event for x
		/// below zero, and an empty string when out of range.
		/// </summary>
		internal string FormatedValue(int x, int y)
		{
			var result = string.Empty;
			if (_values != null && y >= 0 && y < _values.Length && x < _grid.Columns.Count)
				result = x < 0 ? _values[y].ToString() : ((ColumnData)_grid.Columns[x]).FormatedValue(_values[y]);
			return result;
		}

		/// <summary>
		/// Counts the top row, or a later row whose bottom edge fits inside the client area.
		/// </summary>
		public bool IsVisible(int y)
		{
			var topIndex = _grid.TopItem.Index;

			if (topIndex != y)
				return topIndex < y && _grid.Items[y].Bounds.Bottom <= _grid.ClientRectangle.Bottom;

			return true;
		}
		public void SetCurrent(int x, int y)
		{
			_grid.SetCurrent(x, y);
		}
		public event EventHandler ChangeCurrent;
		public event EventHandler ChangeHot;

		public void UpdateTextColumns()
		{
			foreach (ColumnData col in _grid.Columns)
				col.UpdateText();
		}
		public event ListViewItemSelectionChangedEventHandler ItemSelectionChanged;
		public event EventHandler SelectedIndexChanged;

		public event Action<object, LogEventCheckedEventArgs> LogEventChecked;

		/// <summary>
		/// Drops cached rows so they are rebuilt from the events' current state on the next paint.
		/// </summary>
		public void Redraw()
		{
			_grid.ClearCache();
			_grid.Invalidate(_grid.ClientRectangle);
		}

		internal void InvalidateRow(int row)
		{
			_grid.InvalidateRow(row);
		}

		/// <summary>
		/// Receives the right-button messages the inner list passes up.
		/// </summary>
		internal void OnWndProc(ref Message m)
		{
			WndProc(ref m);
		}
		internal void OnItemSelectionChanged(ListViewItemSelectionChangedEventArgs listViewItemSelectionChangedEventArgs)
		{
			ItemSelectionChanged?.Invoke(this, listViewItemSelectionChangedEventArgs);
		}
		internal void OnSelectedIndexChanged(EventArgs eventArgs)
		{
			SelectedIndexChanged?.Invoke(this, eventArgs);
		}
		internal void OnPreviewKey(PreviewKeyDownEventArgs e)
		{
			OnPreviewKeyDown(e);
		}
		internal void OnChangeHot()
		{
			ChangeHot?.Invoke(this, EventArgs.Empty);
		}
		internal void OnLogEventChecked(LogEventCheckedEventArgs logEventCheckedEventArgs)
		{
			LogEventChecked?.Invoke(this, logEventCheckedEventArgs);
		}
		internal void OnChangeCurrent()
		{
			ChangeCurrent?.Invoke(this, EventArgs.Empty);
		}

		public void SetFont(Font font)
		{
			_grid.Font = font;
			// Rows and column widths are rebuilt because both depend on the font.
			_grid.UpdateValues();
		}
		public Font GetFont()
		{
			return _grid.Font;
		}
	}

	/// <summary>
	/// Carries the row index and the event, whose check state has already been toggled.
	/// </summary>
	public class LogEventCheckedEventArgs : EventArgs
	{
		public readonly int ItemIndex;
		public readonly LogEvent LogEvent;

		public LogEventCheckedEventArgs(int idx, LogEvent @event)
		{
			ItemIndex = idx;
			LogEvent = @event;
		}
	}
}
