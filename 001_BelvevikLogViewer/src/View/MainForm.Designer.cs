using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Belvevik.LogViewer.Properties;

namespace Belvevik.LogViewer.View
{
  public sealed partial class MainForm : Form
  {
    #region Fields

    private IContainer components;
    private MenuStrip _menu;


    private SplitContainer _split;
    private Panel _status;
    private ToolStripMenuItem fileToolStripMenuItem;
    private ToolStripMenuItem _menuOpenFolder;
    private ToolStripSeparator toolStripMenuItem1;
    private ToolStripMenuItem closeToolStripMenuItem;
    private ToolStripMenuItem viewToolStripMenuItem;
    private ToolStripMenuItem _menuShowSource;
    private ToolStripMenuItem _menuShowTools;
    private ToolStripMenuItem helpToolStripMenuItem;
    private ToolStripMenuItem aboutToolStripMenuItem;
    private EventsView _eventsView;
    private LogsView _logsView;
    private ComboBox _log;

    internal readonly ProgressView Progress;
    private ToolStripMenuItem _menuLanguage;
    private ToolStripMenuItem _menuEnglish;
    private ToolStripMenuItem _menuRussian;
    private ToolStripMenuItem largeIconsToolStripMenuItem;
    private SplitContainer _mainFormSplit;
    private PropertyGrid _messageTextGrid;
    #endregion

    public MainForm()
    {
      Progress = new ProgressView {Visible = false, Enabled = false};
      Controls.Add(Progress);
      DoubleBuffered = true;

      InitializeComponent();

      if (System.Threading.Thread.CurrentThread.CurrentUICulture.IetfLanguageTag == "ru-RU")
        _menuRussian.Checked = true;
      else
        _menuEnglish.Checked = true;

      _menuOpenFolder.Text = Properties.Resources.LP_OpenPlcFolder;

      _split.Panel1.VisibleChanged += OnSourcesPanelVisibleChanged;
      _eventsView.ToolsPanelChanged += _toolsPanelChanged;

      FormClosed += MainForm_FormClosed;
      // The hidden progress view gets its window on the UI thread, so the worker threads' Start
      // and Stop marshal to it; under Mono the first Start would create it on a worker thread.
      Load += (_, _) => _ = Progress.Handle;
    }

    internal EventsView EventsView => _eventsView;

    internal LogsView LogsView => _logsView;

    internal PropertyGrid MsgTextGrid => _messageTextGrid;

    private void _toolsPanelChanged(object sender, bool show)
    {
      if(!(sender is ToolStripItem mi))
        return;
      _menuShowTools.Image = mi.ImageIndex == 2 ? Properties.Resources.side_down : Properties.Resources.side_up;
      _menuShowTools.Text = mi.Text;
    }

    private void OnOpenPlcFolder(object sender, EventArgs e)
    {
      ShowSourcesPanel(1);
      _logsView.OpenPlcFolder();
    }
    private void OnPanelChanging(object sender, EventArgs e)
    {
      if (sender == _menuShowSource)
      {
        ShowSourcesPanel(-1);
        return;
      }
      _eventsView.ShowToolsPanel(-1);
    }

    public void ShowSourcesPanel(int state)
    {
      bool b = state < 0 ? _split.Panel1Collapsed : (state != 0);
      _split.Panel1Collapsed = !b;
    }

    # region Designer generated code

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
        components?.Dispose();

      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
      _split = new System.Windows.Forms.SplitContainer();
      _logsView = new LogsView();
      _mainFormSplit = new System.Windows.Forms.SplitContainer();
      _eventsView = new EventsView();
      _messageTextGrid = new System.Windows.Forms.PropertyGrid();
      _status = new System.Windows.Forms.Panel();
      _log = new System.Windows.Forms.ComboBox();
      _menu = new System.Windows.Forms.MenuStrip();
      fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      _menuOpenFolder = new System.Windows.Forms.ToolStripMenuItem();
      toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
      closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      _menuShowSource = new System.Windows.Forms.ToolStripMenuItem();
      _menuShowTools = new System.Windows.Forms.ToolStripMenuItem();
      largeIconsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      _menuLanguage = new System.Windows.Forms.ToolStripMenuItem();
      _menuEnglish = new System.Windows.Forms.ToolStripMenuItem();
      _menuRussian = new System.Windows.Forms.ToolStripMenuItem();
      ((System.ComponentModel.ISupportInitialize)(_split)).BeginInit();
      _split.Panel1.SuspendLayout();
      _split.Panel2.SuspendLayout();
      _split.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(_mainFormSplit)).BeginInit();
      _mainFormSplit.Panel1.SuspendLayout();
      _mainFormSplit.Panel2.SuspendLayout();
      _mainFormSplit.SuspendLayout();
      _status.SuspendLayout();
      _menu.SuspendLayout();
      this.SuspendLayout();
      // 
      // _split
      // 
      resources.ApplyResources(_split, "_split");
      _split.Name = "_split";
      // 
      // _split.Panel1
      // 
      _split.Panel1.Controls.Add(_logsView);
      // 
      // _split.Panel2
      // 
      _split.Panel2.Controls.Add(_mainFormSplit);
      // 
      // _logsView
      // 
      _logsView.AllowDrop = true;
      resources.ApplyResources(_logsView, "_logsView");
      _logsView.Name = "_logsView";
      _logsView.PropertyObject = null;
      // 
      // _mainFormSplit
      // 
      resources.ApplyResources(_mainFormSplit, "_mainFormSplit");
      _mainFormSplit.Name = "_mainFormSplit";
      // 
      // _mainFormSplit.Panel1
      // 
      _mainFormSplit.Panel1.Controls.Add(_eventsView);
      // 
      // _mainFormSplit.Panel2
      // 
      _mainFormSplit.Panel2.Controls.Add(_messageTextGrid);
      // 
      // _eventsView
      // 
      resources.ApplyResources(_eventsView, "_eventsView");
      _eventsView.Name = "_eventsView";
      // 
      // _messageTextGrid
      // 
      resources.ApplyResources(this._messageTextGrid, "_messageTextGrid");
      this._messageTextGrid.Name = "_messageTextGrid";
      this._messageTextGrid.PropertySort = System.Windows.Forms.PropertySort.NoSort;
      this._messageTextGrid.ToolbarVisible = false;
      // 
      // _status
      // 
      this._status.Controls.Add(this._log);
      resources.ApplyResources(this._status, "_status");
      this._status.Name = "_status";
      // 
      // _log
      // 
      resources.ApplyResources(this._log, "_log");
      this._log.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this._log.FormattingEnabled = true;
      this._log.Name = "_log";
      this._log.TabStop = false;
      // 
      // _menu
      // 
      this._menu.ImageScalingSize = new System.Drawing.Size(20, 20);
      this._menu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.helpToolStripMenuItem});
      resources.ApplyResources(this._menu, "_menu");
      this._menu.Name = "_menu";
      // 
      // fileToolStripMenuItem
      // 
      this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._menuOpenFolder,
            this.toolStripMenuItem1,
            this.closeToolStripMenuItem});
      this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
      resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
      // 
      // _menuOpenFolder
      // 
      this._menuOpenFolder.Image = global::Belvevik.LogViewer.Properties.Resources.folder_add;
      this._menuOpenFolder.Name = "_menuOpenFolder";
      resources.ApplyResources(this._menuOpenFolder, "_menuOpenFolder");
      this._menuOpenFolder.Click += new System.EventHandler(this.OnOpenPlcFolder);
      // 
      // toolStripMenuItem1
      // 
      this.toolStripMenuItem1.Name = "toolStripMenuItem1";
      resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
      // 
      // closeToolStripMenuItem
      // 
      this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
      resources.ApplyResources(this.closeToolStripMenuItem, "closeToolStripMenuItem");
      this.closeToolStripMenuItem.Click += new System.EventHandler(this.CloseToolStripMenuItem_Click);
      // 
      // viewToolStripMenuItem
      // 
      this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._menuShowSource,
            this._menuShowTools,
            this.largeIconsToolStripMenuItem});
      this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
      resources.ApplyResources(this.viewToolStripMenuItem, "viewToolStripMenuItem");
      // 
      // _menuShowSource
      // 
      this._menuShowSource.Image = global::Belvevik.LogViewer.Properties.Resources.side_left;
      this._menuShowSource.Name = "_menuShowSource";
      resources.ApplyResources(this._menuShowSource, "_menuShowSource");
      this._menuShowSource.Click += new System.EventHandler(this.OnPanelChanging);
      // 
      // _menuShowTools
      // 
      this._menuShowTools.Image = global::Belvevik.LogViewer.Properties.Resources.side_down;
      this._menuShowTools.Name = "_menuShowTools";
      resources.ApplyResources(this._menuShowTools, "_menuShowTools");
      this._menuShowTools.Click += new System.EventHandler(this.OnPanelChanging);
      // 
      // largeIconsToolStripMenuItem
      // 
      this.largeIconsToolStripMenuItem.Name = "largeIconsToolStripMenuItem";
      resources.ApplyResources(this.largeIconsToolStripMenuItem, "largeIconsToolStripMenuItem");
      this.largeIconsToolStripMenuItem.Click += new System.EventHandler(this._setLargeIcons);
      // 
      // helpToolStripMenuItem
      // 
      this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem,
            this._menuLanguage});
      this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
      resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
      // 
      // aboutToolStripMenuItem
      // 
      this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
      resources.ApplyResources(this.aboutToolStripMenuItem, "aboutToolStripMenuItem");
      this.aboutToolStripMenuItem.Click += new System.EventHandler(this.AboutToolStripMenuItem_Click);
      // 
      // _menuLanguage
      // 
      this._menuLanguage.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._menuEnglish,
            this._menuRussian});
      this._menuLanguage.Name = "_menuLanguage";
      resources.ApplyResources(this._menuLanguage, "_menuLanguage");
      // 
      // _menuEnglish
      // 
      this._menuEnglish.Name = "_menuEnglish";
      resources.ApplyResources(this._menuEnglish, "_menuEnglish");
      this._menuEnglish.Click += new System.EventHandler(this.MenuEnglish_Click);
      // 
      // _menuRussian
      // 
      this._menuRussian.Name = "_menuRussian";
      resources.ApplyResources(this._menuRussian, "_menuRussian");
      this._menuRussian.Click += new System.EventHandler(this.MenuRussian_Click);
      // 
      // MainForm
      // 
      this.AllowDrop = true;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this._split);
      this.Controls.Add(this._status);
      this.Controls.Add(this._menu);
      this.MainMenuStrip = this._menu;
      this.Name = "MainForm";
      this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
      _split.Panel1.ResumeLayout(false);
      _split.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(_split)).EndInit();
      _split.ResumeLayout(false);
      _mainFormSplit.Panel1.ResumeLayout(false);
      _mainFormSplit.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(_mainFormSplit)).EndInit();
      _mainFormSplit.ResumeLayout(false);
      _status.ResumeLayout(false);
      _menu.ResumeLayout(false);
      _menu.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
  }
}
