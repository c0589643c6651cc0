namespace Belvevik.LogViewer.View
{
    partial class EventsView
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EventsView));
            this._split = new System.Windows.Forms.SplitContainer();
            this._grid = new EventsGrid();
            this._menu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._menuColumn = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this._menuCopyCell = new System.Windows.Forms.ToolStripMenuItem();
            this._menuCopyRows = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this._menuMark = new System.Windows.Forms.ToolStripMenuItem();
            this._prevMark = new System.Windows.Forms.ToolStripMenuItem();
            this._nextMark = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this._menuFindNext = new System.Windows.Forms.ToolStripMenuItem();
            this._menuFindPrev = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this._menuOffset = new System.Windows.Forms.ToolStripMenuItem();
            this._menuBasePoint = new System.Windows.Forms.ToolStripMenuItem();
            this._tools = new System.Windows.Forms.ToolStrip();
            this._toolSources = new System.Windows.Forms.ToolStripButton();
            this._toolTools = new System.Windows.Forms.ToolStripButton();
            this._toolSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this._toolColumns = new System.Windows.Forms.ToolStripButton();
            this._toolSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this._toolToggleMark = new System.Windows.Forms.ToolStripButton();
            this._toolNextMark = new System.Windows.Forms.ToolStripButton();
            this._toolPrevMark = new System.Windows.Forms.ToolStripButton();
            this._increaseFontSize = new System.Windows.Forms.ToolStripButton();
            this._tab = new System.Windows.Forms.TabControl();
            this._reduceFontSize = new System.Windows.Forms.ToolStripButton();
            ((System.ComponentModel.ISupportInitialize)(this._split)).BeginInit();
            this._split.Panel1.SuspendLayout();
            this._split.Panel2.SuspendLayout();
            this._split.SuspendLayout();
            this._menu.SuspendLayout();
            this._tools.SuspendLayout();
            this.SuspendLayout();
            // 
            // _split
            // 
            resources.ApplyResources(this._split, "_split");
            this._split.Name = "_split";
            // 
            // _split.Panel1
            // 
            this._split.Panel1.Controls.Add(this._grid);
            this._split.Panel1.Controls.Add(this._tools);
            // 
            // _split.Panel2
            // 
            this._split.Panel2.Controls.Add(this._tab);
            // 
            // _grid
            // 
            this._grid.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._grid.ContextMenuStrip = this._menu;
            this._grid.CurCell = new System.Drawing.Point(-1, -1);
            resources.ApplyResources(this._grid, "_grid");
            this._grid.Name = "_grid";
            this._grid.Values = null;
            this._grid.Enter += new System.EventHandler(this.Grid_Enter);
            this._grid.Leave += new System.EventHandler(this.Grid_Leave);
            this._grid.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.Grid_PreviewKeyDown);
            // 
            // _menu
            // 
            this._menu.ImageScalingSize = new System.Drawing.Size(20, 20);
            this._menu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._menuColumn,
            this.toolStripSeparator1,
            this._menuCopyCell,
            this._menuCopyRows,
            this.toolStripMenuItem1,
            this._menuMark,
            this._prevMark,
            this._nextMark,
            this.toolStripMenuItem3,
            this._menuFindNext,
            this._menuFindPrev,
            this.toolStripMenuItem2,
            this._menuOffset,
            this._menuBasePoint});
            this._menu.Name = "_menu";
            resources.ApplyResources(this._menu, "_menu");
            this._menu.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.Menu_Closed);
            this._menu.Opening += new System.ComponentModel.CancelEventHandler(this.Menu_Opening);
            this._menu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.Menu_ItemClicked);
            // 
            // _menuColumn
            // 
            this._menuColumn.Name = "_menuColumn";
            resources.ApplyResources(this._menuColumn, "_menuColumn");
            this._menuColumn.Click += new System.EventHandler(this._columnSettings);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // _menuCopyCell
            // 
            this._menuCopyCell.Name = "_menuCopyCell";
            resources.ApplyResources(this._menuCopyCell, "_menuCopyCell");
            this._menuCopyCell.Click += new System.EventHandler(this.MenuCopyCell_Click);
            // 
            // _menuCopyRows
            // 
            this._menuCopyRows.Name = "_menuCopyRows";
            resources.ApplyResources(this._menuCopyRows, "_menuCopyRows");
            this._menuCopyRows.Click += new System.EventHandler(this.MenuCopyRows_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            // 
            // _menuMark
            // 
            this._menuMark.Name = "_menuMark";
            resources.ApplyResources(this._menuMark, "_menuMark");
            this._menuMark.Click += new System.EventHandler(this._menuFindCell);
            // 
            // _prevMark
            // 
            this._prevMark.Name = "_prevMark";
            resources.ApplyResources(this._prevMark, "_prevMark");
            this._prevMark.Click += new System.EventHandler(this._menuFindCell);
            // 
            // _nextMark
            // 
            this._nextMark.Name = "_nextMark";
            resources.ApplyResources(this._nextMark, "_nextMark");
            this._nextMark.Click += new System.EventHandler(this._menuFindCell);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            resources.ApplyResources(this.toolStripMenuItem3, "toolStripMenuItem3");
            // 
            // _menuFindNext
            // 
            this._menuFindNext.Name = "_menuFindNext";
            resources.ApplyResources(this._menuFindNext, "_menuFindNext");
            this._menuFindNext.Click += new System.EventHandler(this._menuFindCell);
            // 
            // _menuFindPrev
            // 
            this._menuFindPrev.Name = "_menuFindPrev";
            resources.ApplyResources(this._menuFindPrev, "_menuFindPrev");
            this._menuFindPrev.Click += new System.EventHandler(this._menuFindCell);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
            // 
            // _menuOffset
            // 
            this._menuOffset.Name = "_menuOffset";
            resources.ApplyResources(this._menuOffset, "_menuOffset");
            this._menuOffset.Click += new System.EventHandler(this.MenuOffset);
            // 
            // _menuBasePoint
            // 
            this._menuBasePoint.Name = "_menuBasePoint";
            resources.ApplyResources(this._menuBasePoint, "_menuBasePoint");
            this._menuBasePoint.Click += new System.EventHandler(this.MenuBasePoint);
            // 
            // _tools
            // 
            this._tools.AllowDrop = true;
            this._tools.GripMargin = new System.Windows.Forms.Padding(0);
            this._tools.ImageScalingSize = new System.Drawing.Size(20, 20);
            this._tools.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._toolSources,
            this._toolTools,
            this._toolSeparator1,
            this._toolColumns,
            this._toolSeparator2,
            this._toolToggleMark,
            this._toolNextMark,
            this._toolPrevMark,
            this._increaseFontSize,
            this._reduceFontSize});
            this._tools.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            resources.ApplyResources(this._tools, "_tools");
            this._tools.Name = "_tools";
            // 
            // _toolSources
            // 
            this._toolSources.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._toolSources, "_toolSources");
            this._toolSources.Name = "_toolSources";
            this._toolSources.Click += new System.EventHandler(this.OnPanelChanging);
            // 
            // _toolTools
            // 
            this._toolTools.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._toolTools, "_toolTools");
            this._toolTools.Name = "_toolTools";
            this._toolTools.Click += new System.EventHandler(this.OnPanelChanging);
            // 
            // _toolSeparator1
            // 
            resources.ApplyResources(this._toolSeparator1, "_toolSeparator1");
            this._toolSeparator1.Margin = new System.Windows.Forms.Padding(2, -2, 3, 0);
            this._toolSeparator1.Name = "_toolSeparator1";
            // 
            // _toolColumns
            // 
            this._toolColumns.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._toolColumns, "_toolColumns");
            this._toolColumns.Name = "_toolColumns";
            this._toolColumns.Click += new System.EventHandler(this._columnSettings);
            // 
            // _toolSeparator2
            // 
            resources.ApplyResources(this._toolSeparator2, "_toolSeparator2");
            this._toolSeparator2.Margin = new System.Windows.Forms.Padding(2, -2, 3, 0);
            this._toolSeparator2.Name = "_toolSeparator2";
            // 
            // _toolToggleMark
            // 
            this._toolToggleMark.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._toolToggleMark, "_toolToggleMark");
            this._toolToggleMark.Name = "_toolToggleMark";
            this._toolToggleMark.Click += new System.EventHandler(this._menuFindCell);
            // 
            // _toolNextMark
            // 
            this._toolNextMark.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._toolNextMark, "_toolNextMark");
            this._toolNextMark.Name = "_toolNextMark";
            this._toolNextMark.Click += new System.EventHandler(this._menuFindCell);
            // 
            // _toolPrevMark
            // 
            this._toolPrevMark.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._toolPrevMark, "_toolPrevMark");
            this._toolPrevMark.Name = "_toolPrevMark";
            this._toolPrevMark.Click += new System.EventHandler(this._menuFindCell);
            // 
            // _increaseFontSize
            // 
            this._increaseFontSize.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._increaseFontSize, "_increaseFontSize");
            this._increaseFontSize.Name = "_increaseFontSize";
            this._increaseFontSize.Click += new System.EventHandler(this._increaseFontSize_Click);
            // 
            // _tab
            // 
            resources.ApplyResources(this._tab, "_tab");
            this._tab.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
            this._tab.Name = "_tab";
            this._tab.SelectedIndex = 0;
            this._tab.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.Tab_DrawItem);
            this._tab.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.Tab_Selecting);
            this._tab.ControlRemoved += new System.Windows.Forms.ControlEventHandler(this.Tab_ControlRemoved);
            this._tab.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Tab_MouseClick);
            // 
            // _reduceFontSize
            // 
            this._reduceFontSize.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._reduceFontSize, "_reduceFontSize");
            this._reduceFontSize.Name = "_reduceFontSize";
            this._reduceFontSize.Click += new System.EventHandler(this._reduceFontSize_Click);
            // 
            // EventsView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._split);
            this.DoubleBuffered = true;
            this.Name = "EventsView";
            this.Load += new System.EventHandler(this.EventsView_Load);
            this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.Grid_PreviewKeyDown);
            this._split.Panel1.ResumeLayout(false);
            this._split.Panel1.PerformLayout();
            this._split.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._split)).EndInit();
            this._split.ResumeLayout(false);
            this._menu.ResumeLayout(false);
            this._tools.ResumeLayout(false);
            this._tools.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.SplitContainer _split;
        private System.Windows.Forms.ContextMenuStrip _menu;
        private System.Windows.Forms.ToolStripMenuItem _menuColumn;
        private System.Windows.Forms.ToolStripMenuItem _menuOffset;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem _prevMark;
        private System.Windows.Forms.ToolStripMenuItem _nextMark;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem _menuFindNext;
        private System.Windows.Forms.ToolStripMenuItem _menuFindPrev;
        private System.Windows.Forms.ToolStripMenuItem _menuMark;
        private System.Windows.Forms.ToolStrip _tools;
        private System.Windows.Forms.ToolStripButton _toolSources;
        private System.Windows.Forms.ToolStripButton _toolTools;
        private System.Windows.Forms.ToolStripSeparator _toolSeparator1;
        private System.Windows.Forms.ToolStripButton _toolColumns;
        private System.Windows.Forms.ToolStripSeparator _toolSeparator2;
        private System.Windows.Forms.ToolStripButton _toolToggleMark;
        private System.Windows.Forms.ToolStripButton _toolNextMark;
        private System.Windows.Forms.ToolStripButton _toolPrevMark;
        private EventsGrid _grid;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem _menuCopyRows;
        private System.Windows.Forms.ToolStripMenuItem _menuCopyCell;
        private System.Windows.Forms.ToolStripMenuItem _menuBasePoint;
        internal System.Windows.Forms.TabControl _tab;
        private System.Windows.Forms.ToolStripButton _reduceFontSize;
        private System.Windows.Forms.ToolStripButton _increaseFontSize;
    }
}
