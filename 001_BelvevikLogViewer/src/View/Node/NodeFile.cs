/*
 * Abstract base for tree nodes that wrap a LogFile. File casts the wrapped log object, and by
 * default the node shows a file property view.
 */
using Model = Belvevik.LogViewer.Model;

namespace Belvevik.LogViewer.View.Node
{
    public abstract class NodeFile : NodeLog
    {
        #region Конструктор

        protected NodeFile(Model.Base.LogDisposable file, NodeLog parent) : base(file, parent) { }

        #endregion

        #region Методы

        public Model.LogFile File => (Model.LogFile)Log;

        #region Свойства

        public override object Property => new Property.NodeFilePropertyView(this);

        #endregion

        #endregion
    }
}
