/*
 * Tree node for a folder under a LogPlc. The display text and full path are fixed at construction.
 * Log is assigned to the owner after the base constructor has run with null.
 */
using System.Windows.Forms;
using Belvevik.LogViewer.Model.Base;

namespace Belvevik.LogViewer.View.Node
{
    public class NodeFolder : NodeLog
    {
        #region Свойства

        public override NodeLogType LogType => NodeLogType.Folder;

        public override string Text { get; }

        public string Path { get; }

        public override object Property => new Property.NodeFolderPropertyView(this);

        #endregion

        #region Конструктор

        public NodeFolder(Model.Base.LogDisposable owner, string path, string name) : base(null)
        {
            Log = owner;
            Path = path;
            Text = name;
        }

        #endregion
    }
}
