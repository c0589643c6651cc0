// Stand-in for Microsoft.WindowsAPICodePack.Dialogs, which is Windows-only and not served by a
// registry here: just the members the viewer calls, handing on to the Windows Forms folder dialog.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None,
        Ok,
        Cancel,
    }

    /// <summary>
    /// Picks one folder; Multiselect and IsFolderPicker are kept but the folder dialog takes one.
    /// </summary>
    public class CommonOpenFileDialog : IDisposable
    {
        private readonly FolderBrowserDialog _dialog = new FolderBrowserDialog();

        public string InitialDirectory { get; set; }
        public bool Multiselect { get; set; }
        public bool IsFolderPicker { get; set; }
        public string FileName => _dialog.SelectedPath;
        public IEnumerable<string> FileNames => new[] { FileName };

        public CommonFileDialogResult ShowDialog()
        {
            _dialog.SelectedPath = InitialDirectory ?? string.Empty;
            return _dialog.ShowDialog() == DialogResult.OK ? CommonFileDialogResult.Ok : CommonFileDialogResult.Cancel;
        }

        public void Dispose() => _dialog.Dispose();
    }
}
