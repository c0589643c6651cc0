/*
 * Lets the user edit a list of log-view columns in a tree, where each top-level node is a column
 * and its children are checkable sources and nested books that filter it. UpdateColumn loads the
 * columns, and the tree's checkboxes write straight back into each column's Visible flag, Sources
 * and Books. The property grid shows a ColumnPropertyView for the column that owns the selected
 * node. Up, down, add and remove keep _columns and the top-level tree nodes in the same order, so
 * a node's Index is also its column's list index. Columns then returns a copy of the edited list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Belvevik.LogViewer.Model;
using Belvevik.LogViewer.Model.Event;
using Belvevik.LogViewer.Properties;
using Belvevik.LogViewer.View.Property;

namespace Belvevik.LogViewer.View
{
	public class ColumnsDialog : Form
	{
		private SplitContainer _split;
		/// <summary>
		/// Same order as the top-level tree nodes, so AddTreeNodeColumn and the move handlers can
		/// use one index for both.
		/// </summary>
		private readonly List<ColumnData> _columns = new List<ColumnData>();

		public ColumnsDialog()	=> InitializeComponent();

		public ColumnData[] Columns => _columns.ToArray();

		private void ColumnProperty_Load(object sender, EventArgs e) => SetPosButtons();

		/// <summary>
		/// Rebuilds the tree from scratch, and if nothing is selected, it selects the last column
		/// so the property grid has an owner to show.
		/// </summary>
		public void UpdateColumn(ColumnData[] columns)
		{
			_tree.Nodes.Clear();
			_columns.Clear();
			_columns.AddRange(columns);
			foreach (ColumnData column in _columns)
			{
				AddTreeNodeColumn(column);
			}

			if (_tree.SelectedNode == null && _tree.Nodes.Count > 0)
			{
				_tree.SelectedNode = _tree.Nodes[_tree.Nodes.Count - 1];
			}
		}

		/// <summary>
		/// The column must already be in _columns, because its list index decides where the node is
		/// inserted.
		/// </summary>
		private TreeNode AddTreeNodeColumn(ColumnData col)
		{
			TreeNode ncol = new TreeNode(col.Text) { Tag = col, StateImageIndex = -1, Checked = col.Visible };
			UpdateSources(ncol);
			UpdateBooks(ncol);
			_tree.Nodes.Insert(_columns.IndexOf(col), ncol);
			return ncol;
		}

		public TreeNode FindNodeByColumn(ColumnData column) => FindChildNode(_tree.Nodes, column);

		/// <summary>
		/// Matches Tag by reference, so only the exact model object is found, not an equal copy.
		/// </summary>
		private TreeNode FindChildNode(IEnumerable nodes, object tag) =>
			 nodes.OfType<TreeNode>().FirstOrDefault(node => node.Tag == tag);

		/// <summary>
		/// A null Sources list means the column has no source filter, so any existing source
		/// subtree is removed. Otherwise each PLC gets a checked child if the column lists it. The
		/// parent is checked only when every PLC is checked.
		/// </summary>
		internal void UpdateSources(TreeNode ncol)
		{
			ColumnData column = (ColumnData)ncol.Tag;
			TreeNode nplcs = FindChildNode(ncol.Nodes, Helper.LogModel);
			if (column.Sources == null)
			{
				nplcs?.Remove();
				return;
			}

			if (nplcs == null)
			{
				nplcs = new TreeNode(Helper.LogModel.Name) {Tag = Helper.LogModel};
			}

			bool checkArea = true;
			foreach (LogPlc plc in Helper.LogModel.Plcs)
			{
				TreeNode nnode = new TreeNode(plc.Name)
				{
					Tag = plc,
					ForeColor = plc.ForeColor,
					BackColor = plc.BackColor,
					Checked = column.Sources.Contains(plc)
				};
				checkArea &= nnode.Checked;
				nplcs.Nodes.Add(nnode);
			}

			nplcs.Checked = checkArea;
			ncol.Nodes.Insert(0, nplcs);
		}

		/// <summary>
		/// Builds the book subtree depth-first, so each nested book is attached to its parent
		/// before that parent joins the tree.
		/// </summary>
		private void AddBooks(TreeNode parent, LogBook book, ColumnData column)
		{
			TreeNode nbook = new TreeNode(book.Name)
			{
				Tag = book,
				ForeColor = book.ForeColor,
				BackColor = book.BackColor,
				Checked = column.Books.Contains(book)
			};
			foreach (LogBook sub in book.Books)
			{
				AddBooks(nbook, sub, column);
			}
			parent.Nodes.Add(nbook);
		}

		/// <summary>
		/// The book subtree is built only when it is missing; an existing one is left as it is.
		/// </summary>
		internal void UpdateBooks(TreeNode ncol)
		{
			ColumnData column = (ColumnData) ncol.Tag;
			TreeNode nbooks = FindChildNode(ncol.Nodes, Helper.LogModel.RootBook);
			if (column.Books == null)
			{
				if (nbooks != null)
				{
					nbooks.Remove();
				}
				return;
			}

			if (nbooks == null)
			{
				AddBooks(ncol, Helper.LogModel.RootBook, column);
			}
		}

		/// <summary>
		/// If ValueType is already the last enum value, it stays the same. For example, with 5
		/// values and ValueType 4, 4+1&lt;5 is false, so no increment.
		/// </summary>
		private void AddColumn(object sender, EventArgs e)
		{
			// The new column is a clone of the selected column, or of the column the selected node
			// belongs to, and goes right after it, with its DisplayIndex one higher.
			ColumnData newColumn = (ColumnData) ((ColumnData)TreeRoot(_tree.SelectedNode).Tag).Clone();
			newColumn.DisplayIndex++;
			if ((int)newColumn.ValueType +1 < Enum.GetValues(typeof(LogEventValueType)).Length)
			{
				newColumn.ValueType++;
			}
			_columns.Insert(TreeRoot(_tree.SelectedNode).Index + 1, newColumn);
			_tree.SelectedNode = AddTreeNodeColumn(newColumn);
		}

		private void RemoveColumn(object sender, EventArgs e)
		{
			TreeNode node = _tree.SelectedNode;
			// Index 0 is never removed, and only column nodes, not source or book children, are
			// removed.
			if (node != null && node.Index > 0)
			{
				ColumnData column = node.Tag as ColumnData;
				if (column != null)
				{
					column.Visible = false;
					// The node is removed and disposed only if Visible reads false after the
					// assignment.
					if (!column.Visible)
					{
						_tree.SelectedNode.Remove();
						_columns.Remove(column);
						column.Dispose();
					}
				}
			}
		}

		private void TreeAfterCheck(object sender, TreeViewEventArgs nodeEvent)
		{
			ColumnData column = nodeEvent.Node.Tag as ColumnData;
			if (column != null)
			{
				ColumnPropertyView pview = (ColumnPropertyView)_prop.SelectedObject;
				// If the column does not take the new Visible value, the checkbox is reset to
				// match it. The grid is then given its own view again so it redraws the changed
				// value.
				column.Visible = nodeEvent.Node.Checked;
				if (nodeEvent.Node.Checked != column.Visible)
				{
					nodeEvent.Node.Checked = column.Visible;
				}
				if (pview != null && pview.Owner == column)
				{
					_prop.SelectedObject = pview;
				}
			}
			else
			{
				column = (ColumnData) TreeRoot(nodeEvent.Node).Tag;
				LogPlc plc = nodeEvent.Node.Tag as LogPlc;
				if (plc != null)
				{
					if (nodeEvent.Node.Checked)
					{
						column.Sources.Add(plc);
					}
					else
					{
						column.Sources.Remove(plc);
					}
					column.Invalidate();
				}
				else
				{
					LogBook book = nodeEvent.Node.Tag as LogBook;
					if (book != null)
					{
						if (nodeEvent.Node.Checked)
						{
							column.Books.Add(book);
						}
						else
						{
							column.Books.Remove(book);
						}
						column.Invalidate();
					}
				}
				// Setting a child's Checked raises AfterCheck for that child too, so a check
				// cascades through the whole subtree and updates Sources or Books at each level.
				foreach (TreeNode node in nodeEvent.Node.Nodes)
				{
					node.Checked = nodeEvent.Node.Checked;
				}
			}
		}

		private TreeNode TreeRoot(TreeNode node)
		{
			while (node.Parent != null)
				node = node.Parent;
			return node;
		}

		/// <summary>
		/// Removal is offered only for a column node while more than one column remains. The
		/// property view is recreated only when the selection moves to a different column.
		/// </summary>
		private void TreeAfterSelect(object sender, TreeViewEventArgs nodeEvent)
		{
			_btnRemove.Enabled = nodeEvent.Node.Tag is ColumnData && _tree.Nodes.Count > 1;
			ColumnData column = (ColumnData) TreeRoot(nodeEvent.Node).Tag;
			if (_prop.SelectedObject == null || column != ((ColumnPropertyView)_prop.SelectedObject).Owner)
			{
				_prop.SelectedObject = new ColumnPropertyView(this, column);
			}
		}

		private void Up_Click(object sender, EventArgs e)
		{
			if (_tree.SelectedNode != null)
			{
				TreeNode node = TreeRoot(_tree.SelectedNode);
				int indx = node.Index;
				// do not move column 0.
				if (indx > 1)
				{
					// exchage
					ColumnData moved = _columns[indx];
					_columns[indx] = _columns[indx - 1];
					_columns[indx - 1] = moved;
					// update tree
					_tree.Nodes.RemoveAt(indx);
					_tree.Nodes.Insert(indx - 1, node);
					_tree.SelectedNode = node;
				}
			}
		}

		private void Down_Click(object sender, EventArgs e)
		{
			if (_tree.SelectedNode != null && TreeRoot(_tree.SelectedNode).Index != 0)
			{
				TreeNode node = TreeRoot(_tree.SelectedNode);
				int indx = node.Index;
				// Column 0 is excluded by the check above, and the last column cannot move further
				// down.
				if (indx < _tree.Nodes.Count - 1)
				{
					// exchage
					ColumnData moved = _columns[indx];
					_columns[indx] = _columns[indx + 1];
					_columns[indx + 1] = moved;
					// update tree
					_tree.Nodes.RemoveAt(indx);
					_tree.Nodes.Insert(indx + 1, node);
					_tree.SelectedNode = node;
				}
			}
		}

		/// <summary>
		/// Centres the buttons on the splitter gap. For example, panel edges at 200 and 204 with a
		/// button 24 wide give left=(404-24)/2=190. A split height of 300 with buttons spanning Top
		/// 100 to Bottom 160 gives top=(300-60)/2=120, and with a down button 24 high gives
		/// bottom=(360)/2-24=156.
		/// </summary>
		private void SetPosButtons()
		{
			int splitleft = _split.Panel1.Bounds.Right;
			int splitright = _split.Panel2.Bounds.Left;
			int left = _up.Left;
			bool updateLeft = false;
			if (splitleft + splitright != _up.Left + _up.Right)
			{
				updateLeft = true;
				left = (splitleft + splitright - _up.Width) / 2;
			}

			int top = _up.Top;
			int bottom = _down.Top;
			bool updateTop = false;
			if (_split.Height != _up.Top + _down.Bottom)
			{
				updateTop = true;
				top = (_split.Height - (_down.Bottom - _up.Top)) / 2;
				bottom = (_split.Height + (_down.Bottom - _up.Top)) / 2 - _down.Height;
			}
			if (updateLeft || updateTop)
			{
				_up.SetBounds(left, top, _up.Width, _up.Height);
				_down.SetBounds(left, bottom, _down.Width, _down.Height);
			}
		}

		/// <summary>
		/// Re-centres the buttons after a resize, as the splitter event does after a splitter move.
		/// </summary>
		protected override void OnResizeEnd(EventArgs e)
		{
			base.OnResizeEnd(e);
			SetPosButtons();
		}

		private void Split_SplitterMoved(object sender, SplitterEventArgs e) => SetPosButtons();

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources =
				 new ComponentResourceManager(typeof(ColumnsDialog));
			_split = new SplitContainer();
			_tree = new TreeView();
			_prop = new PropertyGrid();
			_btnRemove = new Button();
			_btnAdd = new Button();
			_cancel = new Button();
			_ok = new Button();
			_up = new Button();
			_down = new Button();
			((System.ComponentModel.ISupportInitialize)(_split)).BeginInit();
			_split.Panel1.SuspendLayout();
			_split.Panel2.SuspendLayout();
			_split.SuspendLayout();
			SuspendLayout();
			// 
			// _split
			// 
			resources.ApplyResources(_split, "_split");
			_split.BackColor = System.Drawing.SystemColors.Window;
			_split.Name = "_split";
			// 
			// _split.Panel1
			// 
			resources.ApplyResources(_split.Panel1, "_split.Panel1");
			_split.Panel1.BackColor = System.Drawing.SystemColors.Window;
			_split.Panel1.Controls.Add(_tree);
			// 
			// _split.Panel2
			// 
			resources.ApplyResources(_split.Panel2, "_split.Panel2");
			_split.Panel2.BackColor = System.Drawing.SystemColors.Window;
			_split.Panel2.Controls.Add(_prop);
			_split.SplitterMoved += Split_SplitterMoved;
			// 
			// _tree
			// 
			resources.ApplyResources(_tree, "_tree");
			_tree.CheckBoxes = true;
			_tree.FullRowSelect = true;
			_tree.HideSelection = false;
			_tree.Name = "_tree";
			_tree.AfterCheck += TreeAfterCheck;
			_tree.AfterSelect += TreeAfterSelect;
			// 
			// _prop
			// 
			resources.ApplyResources(_prop, "_prop");
			_prop.Name = "_prop";
			_prop.PropertySort = PropertySort.NoSort;
			_prop.ToolbarVisible = false;
			// 
			// _btnRemove
			// 
			resources.ApplyResources(_btnRemove, "_btnRemove");
			_btnRemove.BackColor = System.Drawing.SystemColors.Window;
			_btnRemove.Name = "_btnRemove";
			_btnRemove.UseVisualStyleBackColor = false;
			_btnRemove.Click += RemoveColumn;
			// 
			// _btnAdd
			// 
			resources.ApplyResources(_btnAdd, "_btnAdd");
			_btnAdd.BackColor = System.Drawing.SystemColors.Window;
			_btnAdd.Name = "_btnAdd";
			_btnAdd.UseVisualStyleBackColor = false;
			_btnAdd.Click += AddColumn;
			// 
			// _cancel
			// 
			resources.ApplyResources(_cancel, "_cancel");
			_cancel.BackColor = System.Drawing.SystemColors.Window;
			_cancel.DialogResult = DialogResult.Cancel;
			_cancel.Name = "_cancel";
			_cancel.UseVisualStyleBackColor = false;
			// 
			// _ok
			// 
			resources.ApplyResources(_ok, "_ok");
			_ok.BackColor = System.Drawing.SystemColors.Window;
			_ok.DialogResult = DialogResult.OK;
			_ok.Name = "_ok";
			_ok.UseVisualStyleBackColor = false;
			// 
			// _up
			// 
			resources.ApplyResources(_up, "_up");
			_up.BackColor = System.Drawing.SystemColors.Window;
			_up.Image = Resources.up;
			_up.Name = "_up";
			_up.TabStop = false;
			_up.UseVisualStyleBackColor = false;
			_up.Click += Up_Click;
			// 
			// _down
			// 
			resources.ApplyResources(_down, "_down");
			_down.BackColor = System.Drawing.SystemColors.Window;
			_down.Image = Resources.down;
			_down.Name = "_down";
			_down.TabStop = false;
			_down.UseVisualStyleBackColor = false;
			_down.Click += Down_Click;
			// 
			// ColumnsDialog
			// 
			AcceptButton = _ok;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = System.Drawing.SystemColors.Window;
			CancelButton = _cancel;
			Controls.Add(_btnRemove);
			Controls.Add(_btnAdd);
			Controls.Add(_down);
			Controls.Add(_cancel);
			Controls.Add(_ok);
			Controls.Add(_up);
			Controls.Add(_split);
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "ColumnsDialog";
			ShowIcon = false;
			ShowInTaskbar = false;
			Load += ColumnProperty_Load;
			_split.Panel1.ResumeLayout(false);
			_split.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(_split)).EndInit();
			_split.ResumeLayout(false);
			ResumeLayout(false);
		}

		private IContainer components;
		private Button _btnRemove;
		private Button _btnAdd;
		private TreeView _tree;
		private PropertyGrid _prop;
		private Button _up;
		private Button _cancel;
		private Button _ok;
		private Button _down;
	}
}
