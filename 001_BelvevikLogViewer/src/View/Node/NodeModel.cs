/*
 * Root tree node for the log model that reacts to model change events. Plcs changes are synced
 * into its own child nodes. A newly added root book or query set instead gets its own top-level
 * TreeNode in the TreeView, which is filled by replaying an AddNew for its collection. Removals
 * delete the TreeNode linked to the removed object through NodesLinks.Child. Other properties are
 * passed to the base handler.
 */
using System;
using System.Windows.Forms;
using Belvevik.LogViewer.Model.Base;
using Model = Belvevik.LogViewer.Model;

namespace Belvevik.LogViewer.View.Node
{
    public class NodeModel : NodeLog
    {
        #region Конструктор

        public NodeModel(Model.Base.LogDisposable model, ContextMenuStrip menu) : base(model, null, menu) { }

        #endregion

        #region Свойства

        public Model.LogModel Model => (Model.LogModel)Log;

        public override NodeLogType LogType => NodeLogType.Model;

        public override string Text => Model.Name;

        public override object Property => new Property.NodeModelPropertyView(this);

        #endregion

        #region Методы

        #region Создание

        private NodeLog _createPlc(Model.LogPlc plc)
        {
            var node = new NodePlc(plc, Node.ContextMenuStrip);
            // The node is inserted at the LogPlc's index in Plcs, so child order follows the
            // model.
            Node.Nodes.Insert(Model.Plcs.IndexOf(plc), node.Node);
            return node;
        }

        #endregion

        #region PropertyChanged

        protected override void OnPropertyChange(object sender, Model.Base.PropertyChangeEventArgs eventArgs)
        {
            switch (eventArgs.PropertyName)
            {
                //Обновляем узлы PLC
                case "Plcs":
                    UpdateTree(eventArgs, Model.Plcs, (plc) => _createPlc((Model.LogPlc)plc));
                    break;
                //Если была добавлена книга, то добавляем в TreeView TreeNode
                case "RootBook":
                    if (eventArgs.Action == PropertyChangeAction.AddNew)
                    {
                        var book = (Model.LogBook)eventArgs.Value;
                        var nodeBook = new NodeBook(book, Node.ContextMenuStrip);
                        // The book is added to TreeView.Nodes rather than under this node, so it
                        // becomes another root beside the model node.
                        Node.TreeView.Nodes.Add(nodeBook.Node);
                        // Replays an AddNew for Books with the book's current children and
                        // CreateBook as the factory, so the new node is filled with the existing
                        // books.
                        nodeBook.UpdateTree(
                            new Model.Base.PropertyChangeEventArgs("Books", PropertyChangeAction.AddNew, null),
                            book.Books, (logBook)=> nodeBook.CreateBook((Model.LogBook)logBook));
                    }
                    else 
                        ((LogDisposable)eventArgs.Value).NodesLinks.Child.Remove();
                    break;
                //Если был добавлен запрос, то добавляем его в TreeView TreeNode
                case "Queries":
                    // Queries are handled like the root book, except that a Change action is
                    // ignored instead of removing the node.
                    if (eventArgs.Action == PropertyChangeAction.AddNew)
                    {
                        var queries = (Model.Query.LogQueries)eventArgs.Value;
                        var nodeQueries = new NodeQueries(queries, Node.ContextMenuStrip);
                        Node.TreeView.Nodes.Add(nodeQueries.Node);
                        nodeQueries.UpdateTree(
                            new Model.Base.PropertyChangeEventArgs("Queries", PropertyChangeAction.AddNew, null),
                            queries.Queries, (logQuery)=>nodeQueries.CreateQuery((Model.Query.LogQuery)logQuery));
                    }
                    else if (eventArgs.Action != PropertyChangeAction.Change)
                        ((LogDisposable)eventArgs.Value).NodesLinks.Child.Remove();
                    break;
                default:
                    base.OnPropertyChange(sender, eventArgs);
                    break;
            }
        }
        #endregion

        #endregion
    }
}
