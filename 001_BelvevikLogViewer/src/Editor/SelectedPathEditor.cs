/*
 * Lets the user pick folders through a folder-picker dialog opened at a given starting directory,
 * both for property grid editing and for direct callers. EditValue opens a single-selection picker
 * through _getPath and keeps the old value on cancel. GetPaths opens a multi-selection picker and
 * returns an empty sequence on cancel.
 */
using Microsoft.WindowsAPICodePack.Dialogs;

using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;

using CommonFileDialogResult = Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogResult;

namespace Belvevik.LogViewer.Editor
{
    class SelectedPathEditor : UITypeEditor
    {
        /// <summary>
        /// Returns true with the chosen folder only when the dialog ends with Ok; otherwise
        /// selectedPath stays an empty string.
        /// </summary>
        private static bool _getPath(out string selectedPath, string initPath)
        {
            using (CommonOpenFileDialog dlg = new CommonOpenFileDialog
            {
                InitialDirectory = initPath,
                Multiselect = false,
                IsFolderPicker = true
            })
            {
                selectedPath = string.Empty;
                if (CommonFileDialogResult.Ok != dlg.ShowDialog())
                {
                    return false;
                }

                selectedPath = dlg.FileName;
                return true;
            }
        }
        public static IEnumerable<string> GetPaths(string initPath)
        {
            using (CommonOpenFileDialog dlg = new CommonOpenFileDialog
            {
                InitialDirectory = initPath,
                Multiselect = true,
                IsFolderPicker = true
            })
            {
                // A cancelled dialog gives callers an empty sequence rather than null.
                return CommonFileDialogResult.Ok == dlg.ShowDialog()
                    ? dlg.FileNames
                    : Enumerable.Empty<string>();
            }
        }
        public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value)
        {
            // A null value opens the dialog with no starting directory.
            if (!_getPath(out string selectedPath, value?.ToString()))
            {
                return value;
            }

            return selectedPath;
        }
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) => UITypeEditorEditStyle.Modal;
    }
}
