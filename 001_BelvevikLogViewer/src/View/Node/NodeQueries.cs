/*
 * Top-level tree node for the query collection. It builds query nodes with their condition
 * subtrees and keeps them in step with changes to Queries. Its check state is forced to Unknown
 * while the owning LogModel reports no events.
 */
using System;
using System.Windows.Forms;
using Belvevik.LogViewer.Model;

namespace Belvevik.LogViewer.View.Node
{
    public class NodeQueries : NodeLog
    {
        #region Конструкторы

        /// <summary>
        /// The node starts Unknown until a check state is set.
        /// </summary>
        public NodeQueries(Model.Base.LogDisposable owner, ContextMenuStrip menu) : base(owner, null, menu) =>
            Node.StateImageIndex = (int)NodeCheckState.Unknown;

        #endregion

        #region Свойства

        public Model.Query.LogQueries Queries => (Model.Query.LogQueries)Log;

        public override NodeLogType LogType => NodeLogType.Queries;

        public override string Text => Queries.Name;

        public override object Property => new Property.NodeQueriesPropertyView(this);

        public override NodeCheckState State
        {
            get => (NodeCheckState)Node.StateImageIndex;
            protected set
            {
                // While the model has no events, any state other than Unknown is replaced by
                // Unknown, including states set by the base.
                if (value != NodeCheckState.Unknown && !((LogModel)Queries.Owner).ExistsEvents)
                    value = NodeCheckState.Unknown;

                base.State = value;
            }
        }

        #endregion

        #region Методы

        #region Создание

        public NodeLog CreateQuery(Model.Query.LogQuery query)
        {
            var node = new NodeQuery(query, Node.ContextMenuStrip);
            // The node is inserted at the query's index in Queries. Each top-level condition is
            // then added through the new NodeQuery.
            Node.Nodes.Insert(Queries.Queries.IndexOf(query), node.Node);
            foreach (Model.Query.LogCondition condition in query.Conditions)
                node.CreateCondition(condition);

            return node;
        }

        #endregion

        #region PropertyChanged

        protected override void OnPropertyChange(object sender, Model.Base.PropertyChangeEventArgs eventArgs)
        {
            if (eventArgs.PropertyName == Model.Query.LogQueries.PropertyQueries)
                UpdateTree(eventArgs, Queries.Queries, (query) => CreateQuery((Model.Query.LogQuery)query));
            else
                base.OnPropertyChange(sender, eventArgs);
        }

        #endregion

        #region Checked

        protected override NodeCheckState SetChecked(bool check)
        {
            // With no events, checking is refused and Unknown is returned without calling the
            // base.
            if (((LogModel)Queries.Owner).ExistsEvents)
                return base.SetChecked(check);

            State = NodeCheckState.Unknown;
            return NodeCheckState.Unknown;
        }

        #endregion

        #endregion
    }
}
