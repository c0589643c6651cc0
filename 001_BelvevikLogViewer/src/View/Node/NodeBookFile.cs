/*
 * Tree node for a log file listed under a book. Its text combines the owning LogPlc's name with
 * the file's sub-path. Checking it goes through the model's parse-file selection for that book. A
 * removal reported on the book list clears a checked state.
 */
using Belvevik.LogViewer.Model;

namespace Belvevik.LogViewer.View.Node
{
    public class NodeBookFile : NodeFile
    {
        private readonly LogBook _book;

        public NodeBookFile(NodeLog nodeBook, Model.Base.LogDisposable file) : base(file, nodeBook) =>
            _book = (LogBook)nodeBook.Log;

        public override NodeLogType LogType => NodeLogType.BookFile;

        public override string Text
        {
            get
            {
                var file = File;
                var plc = (LogPlc)file.Owner;
                // For example, a file with sub-path logs\a.txt owned by a LogPlc named P1 is shown
                // as P1:\logs\a.txt. The owner is cast straight to LogPlc.
                return $@"{plc.Name}:\{file.SubPath}";
            }
        }

        /// <summary>
        /// The base receives what SelectParseFile returns, not the requested value, so the model
        /// decides the final selection.
        /// </summary>
        protected override NodeCheckState SetChecked(bool check) => base.SetChecked(Helper.LogModel.SelectParseFile(_book, File, check));

        protected override void OnPropertyChange(object sender, Model.Base.PropertyChangeEventArgs eventArgs)
        {
            if (eventArgs.PropertyName == LogBook.PropertyBooks)
            {
                // This is skipped while frozen. Only a removal that hits a checked node resets it
                // to None, and SetCheckParent then updates the parent.
                if (!IsFreeze &&
                    eventArgs.Action == Model.Base.PropertyChangeAction.Remove
                    && State == NodeCheckState.Check)
                {
                    State = NodeCheckState.None;
                    SetCheckParent();
                }
            }
            else
                base.OnPropertyChange(sender, eventArgs);
        }
    }
}
