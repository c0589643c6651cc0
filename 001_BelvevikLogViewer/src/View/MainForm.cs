/*
 * Reacts to the form's menus and panels. Showing or hiding the sources panel swaps that menu
 * item's image and text and tells Helper. Closing the form writes the settings back and saves
 * them. LogAdd keeps a short, newest-first message history in the status combo. The language items
 * set the UI culture, then re-read resources for the views and the menu.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Belvevik.LogViewer.Properties;
using System.Globalization;
using System.Configuration;

namespace Belvevik.LogViewer.View
{
  public sealed partial class MainForm
  {
    private void OnSourcesPanelVisibleChanged(object sender, EventArgs e)
    {
      // The sender is the sources panel (_split.Panel1), whose Visible flips when the split
      // collapses or expands.
      bool visible = ((Control)sender).Visible;
      _menuShowSource.Image = visible ? Resources.side_left : Resources.side_right;
      _menuShowSource.Text = visible ? Resources.LP_HideSources : Resources.LP_ShowSources;
      Helper.OnSourcesPanelChanged(_menuShowSource, visible);
    }

    private static void MainForm_FormClosed(object sender, FormClosedEventArgs e)
    {
      // Each property value is assigned back through the indexer, then all settings are saved,
      // including the language chosen from the menu.
      foreach (SettingsPropertyValue propertyValue in Settings.Default.PropertyValues)
        Settings.Default[propertyValue.Name] = propertyValue.PropertyValue;

      Settings.Default.Save();
    }

    internal void LogAdd(string value)
    {
      // The newest message goes on top; with 10 items already, the insert makes 11 and the loop
      // drops the last, leaving 10.
      _log.Items.Insert(0, value);
      while (_log.Items.Count > 10)
        _log.Items.RemoveAt(_log.Items.Count-1);
      _log.SelectedIndex = 0;
    }

    private void CloseToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Close();
    }

    private void AboutToolStripMenuItem_Click(object sender, EventArgs e)
    {
      MessageBox.Show($"{Application.ProductName} {Application.ProductVersion}", Text);
    }

    private void _setLargeIcons(object sender, EventArgs e)
    {
      // The check mark is toggled first so both views receive the new state.
      largeIconsToolStripMenuItem.Checked = !largeIconsToolStripMenuItem.Checked;
      _logsView.LargeIcons(largeIconsToolStripMenuItem.Checked);
      _eventsView.LargeIcons(largeIconsToolStripMenuItem.Checked);
    }

    private void MenuEnglish_Click(object sender, EventArgs e)
    {
      _setLanguage("en-US");
      _menuEnglish.Checked = true;
      _menuRussian.Checked = false;
    }

    private void MenuRussian_Click(object sender, EventArgs e)
    {
      _setLanguage("ru-RU");
      _menuEnglish.Checked = false;
      _menuRussian.Checked = true;
    }

    private void _setLanguage(string languageValue)
    {
      Settings.Default.Language = languageValue;
      var ci = CultureInfo.GetCultureInfo(Settings.Default.Language);
      CultureInfo.CurrentUICulture = ci;
      Properties.Resources.Culture = ci;
      // Cached resource sets are released so later lookups load strings for the new culture; this
      // must happen before _updateLanguage reads them.
      Properties.Resources.ResourceManager.ReleaseAllResources();
      _updateLanguage();
    }
    private void _updateLanguage()
    {
      Helper.LogModel.UpdateLanguage();
      _logsView.UpdateLanguage();
      _eventsView.UpdateLanguage();

      // ApplyResources without a culture argument uses CurrentUICulture, so it picks up the
      // culture set in _setLanguage.
      var rm = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));

      rm.ApplyResources(this._menu, "_menu");
      rm.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
      rm.ApplyResources(this._menuOpenFolder, "_menuOpenFolder");
      rm.ApplyResources(this.closeToolStripMenuItem, "closeToolStripMenuItem");
      rm.ApplyResources(this.viewToolStripMenuItem, "viewToolStripMenuItem");
      rm.ApplyResources(this.largeIconsToolStripMenuItem, "largeIconsToolStripMenuItem");
      rm.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
      rm.ApplyResources(this.aboutToolStripMenuItem, "aboutToolStripMenuItem");
      rm.ApplyResources(this._menuLanguage, "_menuLanguage");
      rm.ApplyResources(this._menuEnglish, "_menuEnglish");
      rm.ApplyResources(this._menuRussian, "_menuRussian");
      // _menuShowSource is not in the reapply list above; its text follows the collapse state, as
      // in OnSourcesPanelVisibleChanged.
      _menuShowSource.Text = _split.Panel1Collapsed ? Properties.Resources.LP_ShowSources : Properties.Resources.LP_HideSources;
      Helper.OnSourcesPanelChanged(_menuShowSource, !_split.Panel1Collapsed);
      Invalidate(true);
    }
  }
}
