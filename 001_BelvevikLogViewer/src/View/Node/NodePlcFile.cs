/*
 * Tree node for a file under a LogPlc, shown by name with extension. Checking it selects the file
 * in the root book, and the result becomes the node's state.
 */
using Model = Belvevik.LogViewer.Model;

namespace Belvevik.LogViewer.View.Node
{
    public class NodePlcFile : NodeFile
    {
        public NodePlcFile(Model.Base.LogDisposable file, NodeLog parent) : base(file, parent) { }


        public override NodeLogType LogType => NodeLogType.File;

        public override string Text => File.FilePath.NameExt;

        protected override NodeCheckState SetChecked(bool check) => base.SetChecked(Helper.LogModel.RootBook.SelectFile(File, check));
    }
}
