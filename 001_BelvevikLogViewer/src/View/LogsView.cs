/*
 * Hosts a tree of log nodes beside a property grid and turns keyboard, mouse, menu, toolbar and
 * drag-and-drop input into add, remove, copy, cut, paste, move and check operations on the NodeLog
 * objects kept in each TreeNode's Tag. Edits go through model calls such as AddPlc, AddBook,
 * CopyTo and MoveTo, whose returned NodeLog supplies the TreeNode to select afterwards. The
 * clipboard lives in _copyNode and _copyIsCut, which the menu, key and paint handlers share; a cut
 * node is drawn grey until it is pasted or replaced. Context-menu commands act on _menu.Tag, which
 * each node mouse click sets, while keys and the arrow buttons act on the selected node. Selecting
 * a node shows its Property object in the grid, and a ModuleType edit there hands the selected
 * file back to the model.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Belvevik.LogViewer.Editor;
using Belvevik.LogViewer.Model;
using Belvevik.LogViewer.Model.Query;
using Belvevik.LogViewer.Properties;
using Belvevik.LogViewer.View.Node;

namespace Belvevik.LogViewer.View
{
    public class LogsView : UserControl
    {
        /// <summary>
        /// Root node built from the model in _logsLoad; the folder button and OpenPlcFolder add Plc
        /// entries through it. It stays null when no model was available at load.
        /// </summary>
        private TreeNode _plcsNode;
        /// <summary>
        /// Node waiting to be pasted, or null when nothing is held. With _copyIsCut set, the next
        /// paste moves it and empties the clipboard; a plain copy stays available for repeated
        /// pastes.
        /// </summary>
        private TreeNode _copyNode;
        private bool _copyIsCut;
        /// <summary>
        /// Property object of the last selection, put back into the grid when the tree regains
        /// focus.
        /// </summary>
        private object _lastSelObject;
        /// <summary>
        /// NodeLog of the last selection, which the property-changed handler reads to reach the
        /// edited file.
        /// </summary>
        private NodeLog _lastSelectedNode;

        private IContainer components;
        private SplitContainer _split;
        private TreeView _tree;
        private PropertyGrid _prop;
        private ToolStripMenuItem _menuCopy;
        private ToolStripMenuItem _menuPaste;
        private ToolStripMenuItem _menuAdd;
        private ToolStripMenuItem _menuRemove;
        private ToolStripSeparator _menuSplitterCopy;
        private ToolStripSeparator _menuSplitterCheck;
        private ToolStripMenuItem _menuCheckAll;
        private ToolStripButton _toolOpenFolder;
        private ToolStripSeparator _toolSeparator1;
        private ToolStripButton _toolUp;
        private ToolStripButton _toolDown;
        private ToolStripButton _toolLeft;
        private ToolStripButton _toolRight;
        private ContextMenuStrip _menu;
        private ToolStrip _tools;
        private ToolStripMenuItem _menuCut;
        /// <summary>
        /// Both lists hold the same five images in the same order (open folder, up, down, left,
        /// right), so LargeIcons can swap them without changing any button's ImageIndex.
        /// </summary>
        private readonly ImageList _imageListSmall = new ImageList();
        private readonly ImageList _imageListLarge = new ImageList();

        public LogsView()
        {
            SetStyle
            (
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer |
                ControlStyles.UserPaint, true
            );
            InitializeComponent();
            _toolOpenFolder.Text = Resources.LP_OpenPlcFolder;
            _toolOpenFolder.ToolTipText = Resources.LP_OpenPlcFolderTip;
            // These state images are the check boxes that a state-image click or the Space key
            // toggles.
            _tree.StateImageList = new ImageList().AddTreeStateImages
            (
                 CheckBoxState.UncheckedNormal,
                 CheckBoxState.CheckedNormal,
                 CheckBoxState.MixedNormal
             );

            _imageListSmall.Images.Add(Resources.folder_add);
            _imageListSmall.Images.Add(Resources.up);
            _imageListSmall.Images.Add(Resources.down);
            _imageListSmall.Images.Add(Resources.left);
            _imageListSmall.Images.Add(Resources.right);

            _imageListLarge.ImageSize = new Size(32, 32);
            _imageListLarge.Images.Add(Resources.folder_add32);
            _imageListLarge.Images.Add(Resources.up32);
            _imageListLarge.Images.Add(Resources.down32);
            _imageListLarge.Images.Add(Resources.left32);
            _imageListLarge.Images.Add(Resources.right32);

            // Indices below match the order in which images were added to both lists.
            _tools.ImageList = _imageListSmall;
            _toolOpenFolder.ImageIndex = 0;
            _toolUp.ImageIndex = 1;
            _toolDown.ImageIndex = 2;
            _toolLeft.ImageIndex = 3;
            _toolRight.ImageIndex = 4;
        }

        /// <summary>
        /// Object shown in the property grid; selection handlers set it and outside callers may
        /// read or replace it.
        /// </summary>
        public object PropertyObject
        {
            get => _prop.SelectedObject;
            set => _prop.SelectedObject = value;
        }

        /// <summary>
        /// Reapplies localized resources to the toolbar and menu items after a language change.
        /// </summary>
        internal void UpdateLanguage()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LogsView));

            resources.ApplyResources(_tools, "_tools");
            resources.ApplyResources(_toolOpenFolder, "_toolOpenFolder");
            resources.ApplyResources(_toolUp, "_toolUp");
            resources.ApplyResources(_toolDown, "_toolDown");
            resources.ApplyResources(_toolLeft, "_toolLeft");
            resources.ApplyResources(_toolRight, "_toolRight");
            resources.ApplyResources(_menuSplitterCopy, "_menuSplitterCopy");
            resources.ApplyResources(_menuAdd, "_menuAdd");
            resources.ApplyResources(_menuRemove, "_menuRemove");
            resources.ApplyResources(_menu, "_menu");
            resources.ApplyResources(_menuCopy, "_menuCopy");
            resources.ApplyResources(_menuCut, "_menuCut");
            resources.ApplyResources(_menuPaste, "_menuPaste");
            resources.ApplyResources(_menuSplitterCheck, "_menuSplitterCheck");
            resources.ApplyResources(_menuCheckAll, "_menuCheckAll");

            // Setting the grid to null and back makes it rebuild its rows, so property labels and
            // descriptions are read again in the new language.
            object oldObject = PropertyObject;

            PropertyObject = null;
            PropertyObject = oldObject;
        }

        /// <summary>
        /// Switches between the 32-pixel and small image lists; the separator gets a height of 41
        /// or 25 to match the button row.
        /// </summary>
        internal void LargeIcons(bool large)
        {
            _tools.ImageList = large ? _imageListLarge : _imageListSmall;
            _toolSeparator1.Size = large ? new Size(10, 41) : new Size(6, 25);
        }

        /// <summary>
        /// Runs on the control's Load event and rebuilds the tree from Helper.LogModel; without a
        /// model the tree is left empty.
        /// </summary>
        private void _logsLoad(object sender, EventArgs e)
        {
            _tree.Nodes.Clear();
            LogModel logModel = Helper.LogModel;
            if (logModel == null)
                return;
            
            // The root is added and selected before logModel.Load() runs and is expanded only
            // after loading has finished.
            _plcsNode = new NodeModel(logModel, _menu).Node;
            _tree.Nodes.Add(_plcsNode);
            _tree.SelectedNode = _plcsNode;
            _prop.SetLabelColumnWidth(80);
            logModel.Load();
            _plcsNode.Expand();
        }

        /// <summary>
        /// Adds a child that fits the node's type: at the model or a Plc node it asks for folders
        /// and adds each one as a Plc; at a Book, a sub-book; at Queries, a new query with one
        /// condition; at a Query or Condition, a condition. Other types do nothing.
        /// </summary>
        private void _addEntity(TreeNode node)
        {
            if (node == null)
                return;
            
            NodeLog log = (NodeLog)node.Tag;
            NodeLogType type = log.LogType;
            switch (type)
            {
                case NodeLogType.Model:
                case NodeLogType.Plc:
                    // The folder prompt starts at LastFolder. Folders that FindPlcByPath already
                    // finds are skipped, so picking one twice adds it once, and each added folder
                    // becomes the new LastFolder.
                    foreach (string folder in SelectedPathEditor.GetPaths(Settings.Default.LastFolder))
                        if (Helper.LogModel.FindPlcByPath(folder).Count == 0)
                        {
                            // At the model node -1 is passed as the index; at a Plc node the new
                            // entry goes right after it, so a Plc at index 2 inserts at 3.
                            Helper.LogModel.AddPlc(folder, type == NodeLogType.Model ? -1 : log.Node.Index + 1);
                            Settings.Default.LastFolder = folder;
                        }
                    break;
                
                case NodeLogType.Book:
                    ((LogBook)node.NodeLog().Log).AddBook();
                    node.Expand();
                    _tree.SelectedNode = node;
                    break;

                case NodeLogType.Queries:
                    ((LogQueries)node.NodeLog().Log).AddQuery().AddCondition();
                    node.Expand();
                    _tree.SelectedNode = node;
                    break;

                case NodeLogType.Condition:
                // A Condition's Log is cast to LogConditions just like a Query's, so the new
                // condition is added beneath the selected condition itself.
                case NodeLogType.Query:
                    ((LogConditions)node.NodeLog().Log).AddCondition();
                    node.Expand();
                    _tree.SelectedNode = node;
                    break;
            }
        }

        /// <summary>
        /// Picks the removal that matches the node type, then asks for confirmation with the node
        /// text in place of '*' in the prompt, No being the default button. The model, the Queries
        /// container and books owned directly by the model get no removal and no prompt.
        /// </summary>
        private void _removeEntity(TreeNode node)
        {
            if (node == null)
                return;

            NodeLog nl = node.NodeLog();
            Action remove;
            switch (nl.LogType)
            {
                case NodeLogType.Plc:
                    remove = () => Helper.LogModel.RemovePlc((LogPlc)nl.Log);
                    break;
                case NodeLogType.Book when nl.Log.Owner != Helper.LogModel:
                    remove = () => ((LogBook)nl.Log.Owner).RemoveBook((LogBook)nl.Log);
                    break;
                case NodeLogType.Query:
                    remove = () => ((LogQueries)nl.Log.Owner).RemoveQuery((LogQuery)nl.Log);
                    break;
                case NodeLogType.Condition:
                    remove = () => ((LogConditions)nl.Log.Owner).RemoveCondition((LogCondition)nl.Log);
                    break;
                default:
                    remove = null;
                    break;
            }
            if (remove == null || MessageBox.Show(this, Resources.LP_RemoveNodeQuest.Replace("*", nl.Text), Resources.LP_RemoveNode, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return;

            // The node is unchecked while it is still attached to its owner, before remove runs.
            nl.Checked = false;
            remove();
        }

        /// <summary>
        /// Offers the same folder prompt as the toolbar button, always aimed at the root; nothing
        /// happens if the root was never built, because _addEntity returns on null.
        /// </summary>
        public void OpenPlcFolder()
        {
            _addEntity(_plcsNode);
        }

        #region menu
        private void MenuAdd(object sender, EventArgs e)
        {
            // The toolbar button targets the root, while the menu item targets the node last
            // clicked, stored in _menu.Tag.
            _addEntity(sender == _toolOpenFolder ? _plcsNode : _menu.Tag as TreeNode);
        }

        /// <summary>
        /// Turns an arrow button into the matching Ctrl+arrow key and routes it through the key
        /// handler, so buttons and keys share one move path; Ctrl sends it into that handler's Ctrl
        /// branch. An unknown sender yields 0 and is ignored.
        /// </summary>
        private void _menuMove(object sender, EventArgs e)
        {
            Keys keys = sender == _toolUp ? Keys.Up : sender == _toolDown ? Keys.Down : sender == _toolLeft ? Keys.Left : sender == _toolRight ? Keys.Right : 0;
            if (keys == 0)
                return;
            keys |= Keys.Control;
            _treeViewKeyDown(sender, new KeyEventArgs(keys));
        }

        private void MenuRemove(object sender, EventArgs e)
        {
            _removeEntity(_menu.Tag as TreeNode);
        }

        /// <summary>
        /// Copy, cut and paste use the clicked node when called from their menu item and the
        /// selected node for any other sender.
        /// </summary>
        private void MenuCopy(object sender, EventArgs e)
        {
            _setCopy(sender == _menuCopy ? (TreeNode)_menu.Tag : _tree.SelectedNode, false);
        }

        private void MenuCut(object sender, EventArgs e)
        {
            _setCopy(sender == _menuCut ? (TreeNode)_menu.Tag : _tree.SelectedNode, true);
        }

        private void MenuPaste(object sender, EventArgs e)
        {
            _setPaste(sender == _menuPaste ? (TreeNode)_menu.Tag : _tree.SelectedNode);
        }

        /// <summary>
        /// Replaces the clipboard. A copy is stored only if the node allows it (IsCopy) and a cut
        /// only if it can be moved (IsMove); otherwise the clipboard ends up empty. The repaint
        /// area joins the old cut node, which loses its grey text, and the new one, which gains it;
        /// plain copies need no repaint.
        /// </summary>
        private void _setCopy(TreeNode source, bool isCut)
        {
            Rectangle update = Rectangle.Empty;
            if (_copyIsCut && _copyNode != null)
                update = _copyNode.Bounds;
            
            _copyIsCut = false;
            _copyNode = null;
            
            if (source != null)
            {
                if (!isCut)
                {
                    if (source.NodeLog().IsCopy)
                        _copyNode = source;
                }
                else if (source.NodeLog().IsMove)
                {
                    _copyNode = source;
                    _copyIsCut = true;
                    update = update.IsEmpty ? _copyNode.Bounds : Rectangle.Union(update, _copyNode.Bounds);
                }
            }

            // Clipping to the client area skips the invalidate when both nodes lie outside the
            // visible tree.
            update.Intersect(_tree.ClientRectangle);
            if (!update.IsEmpty)
                _tree.Invalidate(update);
        }

        /// <summary>
        /// A copy goes after dest's last child and leaves the clipboard filled; a cut is moved and
        /// the clipboard emptied. If the model refuses, dest stays selected; if the operation
        /// returns no node, the selection becomes null.
        /// </summary>
        private void _setPaste(TreeNode dest)
        {
            if (_copyNode == null || dest == null)
                return;

            if (!_copyIsCut)
            {
                if (_copyNode.NodeLog().IsCopyTo(dest.NodeLog(), dest.Nodes.Count))
                    dest = _copyNode.NodeLog().CopyTo(dest.NodeLog(), dest.Nodes.Count)?.Node;
            }
            else if (_copyNode.NodeLog().IsMoveTo(dest.NodeLog()))
            {
                TreeNode source = _copyNode;
                // The clipboard is emptied before the move, so a cut can be pasted only once.
                _copyIsCut = false;
                _copyNode = null;
                // When source already sits under dest, the end position counts one less: with four
                // children including source, it is moved to 3.
                dest = source.NodeLog().MoveTo(dest.NodeLog(), _endPosition(dest, source))?.Node;
            }
            _tree.SelectedNode = dest;
        }

        private void MenuCheckAll(object sender, EventArgs e)
        {
            (_menu.Tag as TreeNode).NodeLog().Checked = true;
        }
        #endregion

        #region tree

        /// <summary>
        /// Without modifiers, Space toggles the check, Insert adds and Delete removes. With Ctrl, C
        /// or Insert copies, X cuts, V pastes and the arrows move the node. With Shift only, Delete
        /// cuts and Insert pastes. Toolbar arrows arrive here as synthetic Ctrl+arrow events.
        /// </summary>
        private void _treeViewKeyDown(object sender, KeyEventArgs e)
        {
            if (_tree.SelectedNode == null)
                return;
            if (e.Modifiers == 0)
                switch (e.KeyCode)
                {
                    case Keys.Space:
                        _tree.SelectedNode.NodeLog().Checked = !_tree.SelectedNode.NodeLog().Checked;
                        break;
                    case Keys.Insert:
                        _addEntity(_tree.SelectedNode);
                        break;
                    case Keys.Delete:
                        _removeEntity(_tree.SelectedNode);
                        break;
                }
            else
            {
                TreeNode node = _tree.SelectedNode;
                // Ctrl is tested before Shift, so Ctrl+Shift combinations take the Ctrl branch.
                if ((e.KeyData & Keys.Control) == Keys.Control)
                {
                    switch (e.KeyCode)
                    {
                        case Keys.C:
                        case Keys.Insert:
                            _setCopy(node, false);
                            break;
                        case Keys.X:
                            _setCopy(node, true);
                            break;
                        case Keys.V:
                            _setPaste(node);
                            break;
                        // Up and Down swap with the neighbouring sibling: a node at index 2 goes
                        // to 1 or 3. The first or last sibling, and the root, stay put.
                        case Keys.Up:
                            if (node.Parent != null && node.Index > 0)
                                node = node.NodeLog().MoveTo(node.Parent.NodeLog(), node.Index - 1)?.Node;
                            break;
                        case Keys.Down:
                            if (node.Parent != null && node.Index < node.Parent.Nodes.Count - 1)
                                node = node.NodeLog().MoveTo(node.Parent.NodeLog(), node.Index + 1)?.Node;
                            break;
                        // Left moves the node up to its grandparent, just after its former parent:
                        // under a parent at index 1 it lands at index 2. Children of the root have
                        // no grandparent and stay.
                        case Keys.Left:
                            if (node.Parent?.Parent != null)
                                node = node.NodeLog().MoveTo(node.Parent.Parent.NodeLog(), node.Parent.Index + 1)?.Node;
                            break;
                        // Right moves the node into its previous sibling as the last child: a node
                        // at index 3 becomes the final child of the sibling at index 2. A first
                        // child has no previous sibling and stays.
                        case Keys.Right:
                            if (node.Parent != null && node.Index > 0)
                                node = node.NodeLog().MoveTo(node.Parent.Nodes[node.Index - 1].NodeLog(), node.Parent.Nodes[node.Index - 1].Nodes.Count)?.Node;
                            break;
                    }
                    // A null result from MoveTo clears the selection; keys that moved nothing
                    // reselect the same node.
                    _tree.SelectedNode = node;
                }
                else if ((e.KeyData & Keys.Shift) == Keys.Shift)
                {
                    switch (e.KeyCode)
                    {
                        case Keys.Delete:
                            _setCopy(node, true);
                            break;
                        case Keys.Insert:
                            _setPaste(node);
                            break;
                    }
                }
            }
        }


        /// <summary>
        /// Walks from node up through its parents and returns the first NodeLog of type tp, or null
        /// once the walk passes the root without a match.
        /// </summary>
        private static NodeLog _rootNode(NodeLogType tp, TreeNode node)
        {
            for (; ;)
            {
                NodeLog nd = node != null ? node.NodeLog() : null;
                if (nd == null || nd.LogType == tp)
                    return nd;
                node = node.Parent;
            }
        }

        /// <summary>
        /// Shapes the context menu for the node in _menu.Tag and cancels it when no node has been
        /// clicked yet. Check all is disabled when the node is already fully checked.
        /// </summary>
        private void _menuOpening(object sender, CancelEventArgs e)
        {
            if (_menu.Tag is TreeNode node)
            {
                NodeLog log = node.NodeLog();
                _menuCheckAll.Enabled = log.State != NodeCheckState.Check;
                NodeLog plcNode = _rootNode(NodeLogType.Plc, node);
                // The model node and anything inside a Plc subtree offer Add only at the model or
                // the Plc itself and Remove only at the Plc; copy and paste stay hidden. The cut
                // item's visibility is not changed here.
                if (log.LogType == NodeLogType.Model ||
                    plcNode != null && plcNode.LogType == NodeLogType.Plc)
                {
                    _menuRemove.Visible = log.LogType == NodeLogType.Plc;
                    _menuSplitterCheck.Visible =
                    _menuAdd.Visible = log.LogType == NodeLogType.Model ||
                    log.LogType == NodeLogType.Plc;
                    _menuSplitterCopy.Visible =
                    _menuCopy.Visible =
                    _menuPaste.Visible = false;
                }
                else if (log.LogType == NodeLogType.Book ||
                    log.LogType == NodeLogType.Queries ||
                    log.LogType == NodeLogType.Query ||
                    log.LogType == NodeLogType.Condition)
                {
                    _menuRemove.Visible = log.LogType != NodeLogType.Queries &&
                    (log.LogType != NodeLogType.Book || log.Log.Owner != Helper.LogModel);
                    _menuSplitterCheck.Visible =
                    _menuPaste.Visible =
                    _menuCopy.Visible =
                    _menuSplitterCopy.Visible = log.LogType != NodeLogType.Queries;
                    _menuAdd.Visible = true;
                }
            }
            else
                e.Cancel = true;
        }

        /// <summary>
        /// Each click records its node for the context menu. A single left click selects the node
        /// unless it hits the expand button and toggles the check when it hits the state image; a
        /// right click attaches the menu to the node so it opens there.
        /// </summary>
        private void _treeNodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            _menu.Tag = e.Node;
            if (e.Clicks != 1)
                return;
            
            switch (e.Button)
            {
                case MouseButtons.Left:
                    TreeViewHitTestInfo th = _tree.HitTest(e.X, e.Y);
                    if ((th.Location & TreeViewHitTestLocations.PlusMinus) == 0)
                        _tree.SelectedNode = e.Node;
                    if ((th.Location & TreeViewHitTestLocations.StateImage) == 0) return;

                    NodeLog nl = e.Node.NodeLog();
                    nl.Checked = !nl.Checked;
                    break;
                case MouseButtons.Right:
                    e.Node.ContextMenuStrip = _menu;
                    break;
            }
        }

        /// <summary>
        /// A double click on the label or the row to its right collapses an expanded node or
        /// expands its whole subtree; double clicks on the check box or expand button are ignored.
        /// </summary>
        private void _treeNodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            TreeViewHitTestInfo th = _tree.HitTest(e.X, e.Y);
            if ((th.Location & (TreeViewHitTestLocations.Label | TreeViewHitTestLocations.RightOfLabel)) == 0)
                return;
            
            if (e.Node.IsExpanded)
                e.Node.Collapse();
            else
                e.Node.ExpandAll();
        }

        /// <summary>
        /// Before any selection has been made the grid keeps whatever it shows.
        /// </summary>
        private void _treeEnter(object sender, EventArgs e)
        {
            if (_lastSelObject != null)
                PropertyObject = _lastSelObject;
        }

        /// <summary>
        /// Shows the selection's Property object in the grid and keeps it, and its NodeLog, for
        /// _treeEnter and the property-changed handler.
        /// </summary>
        private void _treeNodeAfterSelect(object sender, TreeViewEventArgs e)
        {
            _lastSelectedNode = e == null ? null : e.Node.NodeLog();
            _lastSelObject = e.Node?.NodeLog().Property;
            PropertyObject = _lastSelObject;
        }

        /// <summary>
        /// Owner-draws only the node's text area. DrawDefault stays true on the early returns
        /// (zero-height bounds or no NodeLog in Tag), so the tree paints those nodes itself; it is
        /// cleared only after custom drawing completes.
        /// </summary>
        private void _treeNodeDraw(object sender, DrawTreeNodeEventArgs e)
        {
            e.DrawDefault = true;
            TreeNode node = e.Node;
            if (e.Bounds.Height == 0 || node.Tag == null)
                return;

            NodeLog nd = (NodeLog)node.Tag;
            // The label is synced from NodeLog.Text at paint time, so a changed log entry shows
            // its new text on the next repaint.
            if (node.Text != nd.Text)
                node.Text = nd.Text;

            Font font = node.NodeFont ?? node.TreeView.Font;
            Size textSize = TextRenderer.MeasureText(node.Text, font);
            TreeNodeStates state = e.State;

            Graphics gr = e.Graphics;
            Rectangle r = node.Bounds;
            // The width is set to the measured text, so the highlight or background hugs the label
            // instead of filling the row.
            r.Width = textSize.Width;
            Color fore = Enabled ? SystemColors.HighlightText : SystemColors.GrayText;
            // Selected nodes get highlight colours; a cut node keeps grey text even when selected,
            // and a disabled control draws grey text.
            if ((state & TreeNodeStates.Selected) != 0)
            {
                gr.FillRectangle(SystemBrushes.Highlight, r);
                if (_copyIsCut && node == _copyNode)
                        fore = SystemColors.GrayText;
            }
            else
            {
                // Unselected nodes take colours from their log entry, falling back to the tree's
                // colours when Color.Empty. A translucent background is laid over the window
                // colour first, so it blends with an opaque base rather than with earlier paint.
                Color back = nd.Log.BackColor;
                fore = !Enabled || (_copyIsCut && node == _copyNode) ? SystemColors.GrayText : nd.Log.ForeColor;
                if (back == Color.Empty)
                    back = _tree.BackColor;
                if (fore == Color.Empty)
                    fore = _tree.ForeColor;
                if (back.A < 255)
                    gr.FillRectangle(SystemBrushes.Window, r);
                using (Brush brush = new SolidBrush(back)) gr.FillRectangle(brush, r);
            }
            // The text moves down one pixel, and the focus frame moves back up one pixel to cover
            // the original bounds.
            r.Y += 1;
            TextRenderer.DrawText(gr, node.Text, font, r, fore, TextFormatFlags.NoPrefix);

            if ((state & TreeNodeStates.Focused) != 0)
                gr.DrawRectangle(SystemPens.WindowFrame, new Rectangle(r.X, r.Y - 1, r.Width - 1, r.Height - 1));

            e.DrawDefault = false;
        }

        /// <summary>
        /// Only Plc, Book, Query and Condition nodes start a drag: a left-button drag moves and
        /// needs IsMove, a right-button drag copies and needs IsCopy. The TreeNode itself is the
        /// drag data that DragOver and DragDrop read back.
        /// </summary>
        private void Tree_ItemDrag(object sender, ItemDragEventArgs e)
        {
            if (!(e.Item is TreeNode node))
                return;

            NodeLog nl = node.NodeLog();
            if (nl.LogType != NodeLogType.Plc && nl.LogType != NodeLogType.Book && nl.LogType != NodeLogType.Query && nl.LogType != NodeLogType.Condition)
                return;

            switch (e.Button)
            {
                case MouseButtons.Left:
                    if (nl.IsMove)
                        DoDragDrop(e.Item, DragDropEffects.Move);
                    break;
                case MouseButtons.Right:
                    if (nl.IsCopy)
                        DoDragDrop(e.Item, DragDropEffects.Copy);
                    break;
            }
        }

        /// <summary>
        /// Accepts whatever effect the source allows, for both node drags and file drops.
        /// </summary>
        private void Tree_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = e.AllowedEffect;
        }

        /// <summary>
        /// Gives feedback by selecting the node under the cursor when the dragged node may land
        /// there, and expands it while hovering over its expand button. e.Effect stays as DragEnter
        /// set it. File drops carry no TreeNode and leave here early.
        /// </summary>
        private void Tree_DragOver(object sender, DragEventArgs e)
        {
            Point pt = _tree.PointToClient(new Point(e.X, e.Y));
            TreeViewHitTestInfo th = _tree.HitTest(pt);
            TreeNode node = th.Node;
            if (node == null)
                return;
            TreeNode source = (TreeNode)e.Data.GetData(typeof(TreeNode));
            if (source == null)
                return;
            NodeLog sNode = source.NodeLog();
            // A move also needs the source to have a parent, so the root cannot be dragged; a copy
            // is checked for placement after the target's last child.
            if (!((e.Effect == DragDropEffects.Move && source.Parent != null && sNode.IsMoveTo(node.NodeLog())) ||
                (e.Effect == DragDropEffects.Copy && sNode.IsCopyTo(node.NodeLog(), node.Nodes.Count))))
                return;
            if (th.Location == TreeViewHitTestLocations.PlusMinus)
                node.Expand();
            _tree.SelectedNode = node;
        }

        /// <summary>
        /// The position after the last child of dest, counted once the moved node has left its
        /// parent.
        /// </summary>
        private static int _endPosition(TreeNode dest, TreeNode moved) => dest.Nodes.Count - (moved.Parent == dest ? 1 : 0);

        /// <summary>
        /// Returns node or its nearest ancestor of findType, or null; unlike _rootNode it gives
        /// back the TreeNode rather than its NodeLog.
        /// </summary>
        private static TreeNode _findNode(TreeNode node, NodeLogType findType)
        {
            while (node != null && node.NodeLog().LogType != findType)
                node = node.Parent;
            return node;
        }

        /// <summary>
        /// Handles two kinds of drop. Folders from the file system become Plc entries unless
        /// already loaded, and plain files fail the directory test. A tree node dropped on another
        /// node is copied or moved after the target's last child, and the result is selected.
        /// </summary>
        private void Tree_DragDrop(object sender, DragEventArgs e)
        {
            Point pt = _tree.PointToClient(new Point(e.X, e.Y));
            TreeNode node = _tree.GetNodeAt(pt);
            if (e.Data.GetData(DataFormats.FileDrop) is string[] paths)
            {
                // A drop inside a Plc subtree is redirected to its Plc ancestor; empty space or a
                // node outside any Plc subtree leaves node null.
                if (node == null || node.NodeLog().LogType != NodeLogType.Plc)
                    node = _findNode(node, NodeLogType.Plc);
                // With no Plc under the drop point, the start index is negative, one per dropped
                // path, counting up from -paths.Length. Otherwise new controllers are inserted at the
                // Plc's index onward, in drop order.
                int idx = node?.Index ?? -paths.Length;
                foreach (string path in paths)
                    if ((File.GetAttributes(path) & FileAttributes.Directory) != 0 && Helper.LogModel.FindPlcByPath(path).Count == 0)
                    {
                        // Two folders dropped on a Plc at index 3 go to 3 and 4; with no Plc they
                        // get -2 and -1. A skipped path does not use up an index.
                        Helper.LogModel.AddPlc(path, idx++);
                        Settings.Default.LastFolder = path;
                    }
            }
            else
            {
                if (node == null)
                    return;

                TreeNode source = e.Data.GetData(typeof(TreeNode)) as TreeNode;
                // Dropping a node on itself does nothing.
                if (source == null || node == source)
                    return;

                NodeLog sNode = source.NodeLog();
                switch (e.Effect)
                {
                    case DragDropEffects.Copy:
                        source = sNode.CopyTo(node.NodeLog(), node.Nodes.Count)?.Node;
                        break;

                    case DragDropEffects.Move:
                        // The root has no parent, so it is never moved.
                        if (source.Parent != null)
                            source = sNode.MoveTo(node.NodeLog(), _endPosition(node, source))?.Node;
                        break;
                }
                // The selection follows the new or moved node; a null result clears it.
                node.TreeView.SelectedNode = source;
            }
        }

        /// <summary>
        /// Reacts only to edits of the property labelled ModuleType and treats the last selected
        /// node as a NodeFile. Its LogFile gets MarkAsUnparced before being passed to
        /// AddChangedFile, and UpdateEvents runs last, once the model holds the change.
        /// </summary>
        private void _prop_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            if (e.ChangedItem.Label != "ModuleType") 
                return;

            LogFile log = ((NodeFile)_lastSelectedNode).File;
            log.MarkAsUnparced();
            Helper.LogModel.AddChangedFile(0, log);
            Helper.LogModel.UpdateEvents();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // components owns the context menu, which was created with it as its container.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the split panels, tree, toolbar, property grid and context menu and wires every
        /// event handler. Layout is suspended while properties and localized resources are applied
        /// and resumed at the end, so it runs once. OwnerDrawText on the tree is what sends text
        /// painting to _treeNodeDraw.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LogsView));
            _split = new SplitContainer();
            _tree = new TreeView();
            _tools = new ToolStrip();
            _toolOpenFolder = new ToolStripButton();
            _toolSeparator1 = new ToolStripSeparator();
            _toolUp = new ToolStripButton();
            _toolDown = new ToolStripButton();
            _toolLeft = new ToolStripButton();
            _toolRight = new ToolStripButton();
            _prop = new PropertyGrid();
            _menuSplitterCopy = new ToolStripSeparator();
            _menuAdd = new ToolStripMenuItem();
            _menuRemove = new ToolStripMenuItem();
            _menu = new ContextMenuStrip(components);
            _menuCopy = new ToolStripMenuItem();
            _menuCut = new ToolStripMenuItem();
            _menuPaste = new ToolStripMenuItem();
            _menuSplitterCheck = new ToolStripSeparator();
            _menuCheckAll = new ToolStripMenuItem();
            ((ISupportInitialize)_split).BeginInit();
            _split.Panel1.SuspendLayout();
            _split.Panel2.SuspendLayout();
            _split.SuspendLayout();
            _tools.SuspendLayout();
            _menu.SuspendLayout();
            SuspendLayout();

            // split
            resources.ApplyResources(_split, "_split");
            _split.Name = "_split";
            _split.Panel1.Controls.Add(_tree);
            _split.Panel1.Controls.Add(_tools);
            _split.Panel2.Controls.Add(_prop);

            // tree
            _tree.AllowDrop = true;
            resources.ApplyResources(_tree, "_tree");
            _tree.DrawMode = TreeViewDrawMode.OwnerDrawText;
            _tree.FullRowSelect = true;
            _tree.HideSelection = false;
            _tree.Name = "_tree";
            _tree.ShowNodeToolTips = true;
            _tree.DrawNode += _treeNodeDraw;
            _tree.ItemDrag += Tree_ItemDrag;
            _tree.AfterSelect += _treeNodeAfterSelect;
            _tree.NodeMouseClick += _treeNodeMouseClick;
            _tree.NodeMouseDoubleClick += _treeNodeMouseDoubleClick;
            _tree.DragDrop += Tree_DragDrop;
            _tree.DragEnter += Tree_DragEnter;
            _tree.DragOver += Tree_DragOver;
            _tree.Enter += _treeEnter;
            _tree.KeyDown += _treeViewKeyDown;

            // tools
            _tools.GripMargin = new Padding(0);
            _tools.ImageScalingSize = new Size(20, 20);
            _tools.Items.AddRange(new ToolStripItem[] { _toolOpenFolder, _toolSeparator1, _toolUp, _toolDown, _toolLeft, _toolRight });
            _tools.LayoutStyle = ToolStripLayoutStyle.Flow;
            resources.ApplyResources(_tools, "_tools");
            _tools.Name = "_tools";

            _toolOpenFolder.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(_toolOpenFolder, "_toolOpenFolder");
            _toolOpenFolder.Name = "_toolOpenFolder";
            _toolOpenFolder.Click += MenuAdd;

            _toolSeparator1.Margin = new Padding(2, -2, 3, 0);
            _toolSeparator1.Name = "_toolSeparator1";
            resources.ApplyResources(_toolSeparator1, "_toolSeparator1");

            _toolUp.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(_toolUp, "_toolUp");
            _toolUp.Name = "_toolUp";
            _toolUp.Click += _menuMove;

            _toolDown.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(_toolDown, "_toolDown");
            _toolDown.Name = "_toolDown";
            _toolDown.Click += _menuMove;

            _toolLeft.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(_toolLeft, "_toolLeft");
            _toolLeft.Name = "_toolLeft";
            _toolLeft.Click += _menuMove;

            _toolRight.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(_toolRight, "_toolRight");
            _toolRight.Name = "_toolRight";
            _toolRight.Click += _menuMove;

            // prop
            resources.ApplyResources(_prop, "_prop");
            _prop.Name = "_prop";
            _prop.PropertySort = PropertySort.NoSort;
            _prop.ToolbarVisible = false;
            _prop.PropertyValueChanged += _prop_PropertyValueChanged;

            // menu
            _menuSplitterCopy.Name = "_menuSplitterCopy";
            resources.ApplyResources(_menuSplitterCopy, "_menuSplitterCopy");

            _menuAdd.Name = "_menuAdd";
            resources.ApplyResources(_menuAdd, "_menuAdd");
            _menuAdd.Click += MenuAdd;

            _menuRemove.Name = "_menuRemove";
            resources.ApplyResources(_menuRemove, "_menuRemove");
            _menuRemove.Click += MenuRemove;

            _menu.ImageScalingSize = new Size(20, 20);
            _menu.Items.AddRange(new ToolStripItem[] { _menuAdd, _menuRemove, _menuSplitterCopy, _menuCopy, _menuCut, _menuPaste, _menuSplitterCheck, _menuCheckAll });
            _menu.Name = "_menu";
            resources.ApplyResources(_menu, "_menu");
            _menu.Opening += _menuOpening;

            _menuCopy.Name = "_menuCopy";
            resources.ApplyResources(_menuCopy, "_menuCopy");
            _menuCopy.Click += MenuCopy;

            _menuCut.Name = "_menuCut";
            resources.ApplyResources(_menuCut, "_menuCut");
            _menuCut.Click += MenuCut;

            _menuPaste.Name = "_menuPaste";
            resources.ApplyResources(_menuPaste, "_menuPaste");
            _menuPaste.Click += MenuPaste;

            _menuSplitterCheck.Name = "_menuSplitterCheck";
            resources.ApplyResources(_menuSplitterCheck, "_menuSplitterCheck");

            _menuCheckAll.Name = "_menuCheckAll";
            resources.ApplyResources(_menuCheckAll, "_menuCheckAll");
            _menuCheckAll.Click += MenuCheckAll;

            // LogsView
            AllowDrop = true;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_split);
            DoubleBuffered = true;
            Name = "LogsView";
            Load += _logsLoad;

            _split.Panel1.ResumeLayout(false);
            _split.Panel1.PerformLayout();
            _split.Panel2.ResumeLayout(false);
            ((ISupportInitialize)_split).EndInit();
            _split.ResumeLayout(false);
            _tools.ResumeLayout(false);
            _tools.PerformLayout();
            _menu.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
