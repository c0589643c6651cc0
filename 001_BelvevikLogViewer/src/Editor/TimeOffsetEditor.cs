/*
 * Edits a TimeOffset property in the property grid through a modal TimeOffsetDialog, which
 * GetTimeOffset also exposes to direct callers.
 */
using Belvevik.LogViewer.Model;
using Belvevik.LogViewer.View;

using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace Belvevik.LogViewer.Editor
{
    class TimeOffsetEditor : UITypeEditor
    {
        /// <summary>
        /// Copies the dialog's result into offset only when the dialog closes with OK, so
        /// cancelling leaves the caller's value untouched.
        /// </summary>
        public static bool GetTimeOffset(ref TimeOffset offset)
        {
            using (TimeOffsetDialog dlg = new TimeOffsetDialog(offset))
            {
                bool ret = DialogResult.OK == dlg.ShowDialog();
                if (ret)
                {
                    offset = dlg.TimeOffset;
                }

                return ret;
            }
        }
        public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value)
        {
            // A null value starts the dialog from TimeOffset.Empty; cancelling returns the
            // starting offset unchanged.
            TimeOffset offset = TimeOffset.Empty;
            if (value != null)
            {
                offset = (TimeOffset)value;
            }

            GetTimeOffset(ref offset);
            return offset;
        }
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) => UITypeEditorEditStyle.Modal;
    }
}
