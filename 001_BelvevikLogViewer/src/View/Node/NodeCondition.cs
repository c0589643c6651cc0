/*
 * Tree node for a query condition. It picks a property view from the condition's value data type,
 * builds nested condition nodes recursively, and supports moving and copying into LogConditions
 * parents. Depending on the condition's value type, it also subscribes OnPropertyChange to the
 * model, to each LogPlc, or to every book under the root book. Renames and base-point or offset
 * edits then make the owning query rebuild its condition. _setEvents records whether such extra
 * subscriptions are attached, so they can be removed before resubscribing or when the node's
 * events are cleared.
 */
using System.Windows.Forms;
using Belvevik.LogViewer.Model;
using Belvevik.LogViewer.Model.Base;
using Belvevik.LogViewer.Model.Query;
using static Belvevik.LogViewer.Services.LogEventHelper;

namespace Belvevik.LogViewer.View.Node
{
    public class NodeCondition : NodeLog
    {
        #region Переменные

        /// <summary>
        /// Typed reference to the owner passed to the constructor.
        /// </summary>
        public readonly Model.Query.LogCondition Condition;
        /// <summary>
        /// True while the extra handlers from _setPropertyChanged are attached. It starts false, so
        /// the first call only subscribes.
        /// </summary>
        private bool _setEvents;

        #endregion

        #region Конструктор

        public NodeCondition(Model.Query.LogCondition owner, ContextMenuStrip menu) : base(owner, null, menu)
        {
            Node.StateImageIndex = (int)NodeCheckState.Unknown;
            Condition = owner;
            _setEvents = false;
            // This subscribes according to the current value type. Nothing is detached first
            // because _setEvents is still false.
            _setPropertyChanged(false);
        }

        #endregion

        #region Свойства

        public override NodeLogType LogType => NodeLogType.Condition;

        public override string Text => Condition.Name;

        public override object Property
        {
            get
            {
                // A new view object is built on each access. Data types without a case fall
                // through to the string view.
                switch (Condition.ValueType.ValueType())
                {
                    case Model.Event.LogEventValueDataType.DateTime:
                        return new Property.NodeConditionDatePropertyView(this);

                    case Model.Event.LogEventValueDataType.TimeSpan:
                        return new Property.NodeConditionTimePropertyView(this);

                    case Model.Event.LogEventValueDataType.Int:
                        return new Property.NodeConditionIntPropertyView(this);

                    case Model.Event.LogEventValueDataType.Bool:
                        return new Property.NodeConditionBoolPropertyView(this);

                    case Model.Event.LogEventValueDataType.Priority:
                        return new Property.NodeConditionPriorityPropertyView(this);
                }
                return new Property.NodeConditionStringPropertyView(this);
            }
        }

        public override bool IsMove => true;

        public override bool IsCopy => true;

        #endregion

        #region Методы

        #region Создание

        public NodeLog CreateCondition(Model.Query.LogCondition currentCondition)
        {
            var node = new NodeCondition(currentCondition, Node.ContextMenuStrip);
            // The position comes from the parent condition's index of the child, so tree order
            // matches model order. Descendants are then created depth-first.
            Node.Nodes.Insert(Condition.IndexCondition(currentCondition), node.Node);
            foreach (Model.Query.LogCondition condition in currentCondition.Conditions)
                node.CreateCondition(condition);

            return node;
        }

        #endregion

        protected override void ClearEvents(bool self)
        {
            // Passing true only detaches the extra handlers and does not reattach them.
            if (self)
                _setPropertyChanged(true);
        }

        #region PropertyChanged

        private void _setPropertyChanged(bool onlyReset)
        {
            // All three kinds of handler are detached regardless of the current value type,
            // because after PropertyUpdateValueType the type may differ from the one used when
            // they were attached.
            if (_setEvents)
            {
                Helper.LogModel.PropertyChange -= OnPropertyChange;
                foreach (LogPlc plc in Helper.LogModel.Plcs)
                    plc.PropertyChange -= OnPropertyChange;

                _setPropertyChanged(Helper.LogModel.RootBook, false);
                _setEvents = false;
            }

            if (onlyReset)
                return;

            // RefTime listens to the model, Date and PlcName to each LogPlc currently in the
            // model, and BookName to the whole book tree. Other value types attach nothing and
            // leave _setEvents false.
            switch (Condition.ValueType)
            {
                case Model.Event.LogEventValueType.RefTime:
                    Helper.LogModel.PropertyChange += OnPropertyChange;
                    _setEvents = true;
                    break;

                case Model.Event.LogEventValueType.Date:
                case Model.Event.LogEventValueType.PlcName:
                    foreach (LogPlc plc in Helper.LogModel.Plcs)
                        plc.PropertyChange += OnPropertyChange;

                    _setEvents = true;
                    break;

                case Model.Event.LogEventValueType.BookName:
                    _setPropertyChanged(Helper.LogModel.RootBook, true);
                    _setEvents = true;
                    break;
            }
        }

        private void _setPropertyChanged(LogBook book, bool setProperty)
        {
            // Recurses into child books so every nested book gets the same subscribe or
            // unsubscribe.
            if (setProperty)
                book.PropertyChange += OnPropertyChange;
            else
                book.PropertyChange -= OnPropertyChange;

            foreach (var childBook in book.Books)
                _setPropertyChanged(childBook, setProperty);
        }

        protected override void OnPropertyChange(object sender, Model.Base.PropertyChangeEventArgs eventArgs)
        {
            switch (eventArgs.PropertyName)
            {
                case Model.Query.LogCondition.PropertyConditions:
                    UpdateTree(eventArgs, Condition.Conditions,
                        (condition) => CreateCondition((Model.Query.LogCondition)condition));
                    break;

                //Обнавить значение свойства выбранное в TreeNode
                case Model.Query.LogCondition.PropertyUpdateValueType:
                    // When the value type changes, the node refreshes the displayed property view
                    // and resubscribes to match the new type before the base handles the event.
                    Helper.PropertyObject = Property;
                    _setPropertyChanged(false);
                    base.OnPropertyChange(sender, eventArgs);
                    break;

                case Model.Query.LogCondition.PropertyName:
                    // A name change only matters when it comes from the kind of object the
                    // condition refers to: a LogBook for BookName, or a LogPlc for PlcName.
                    if ((Condition.ValueType == Model.Event.LogEventValueType.BookName && sender is LogBook)
                        || (Condition.ValueType == Model.Event.LogEventValueType.PlcName && sender is LogPlc))
                        Condition.GetQuery().UpdateCondition();
                    break;

                case Model.Query.LogCondition.PropertyBasePoint:
                case Model.Query.LogCondition.PropertyOffset:
                    // Base point and offset edits always make the owning query rebuild its
                    // condition.
                    Condition.GetQuery().UpdateCondition();
                    break;

                default:
                    // A watched controller or book that is disposed must not remove this node.
                    if (sender == Condition)
                        base.OnPropertyChange(sender, eventArgs);
                    break;
            }
        }

        #endregion

        #region CheckMove

        /// <summary>
        /// Targets are limited to a LogConditions parent that is not this node and not inside its
        /// own subtree, since moving there would put the node under itself.
        /// </summary>
        public override bool IsMoveTo(NodeLog parent) => 
                this != parent && parent.Log is LogConditions conditions && !ContainsNode(parent.Node);
        
        #endregion

        #region Move

        public override NodeLog MoveTo(NodeLog parent, int position)
        {
            if (this == parent 
                || !(parent.Log is LogConditions conditions) 
                || ContainsNode(parent.Node))
                return this;
            // The model is updated first. The TreeNode is then detached, inserted at the same
            // position under the new parent, and selected.
            conditions.MoveCondition(Condition, position);

            Node.Parent.Nodes.RemoveAt(Node.Index);
            parent.Node.Nodes.Insert(position, Node);
            Node.TreeView.SelectedNode = Node;

            return this;
        }
        #endregion

        #region Copy

        public void CopyChilds(TreeNodeCollection childs, TreeNode skipNode)
        {
            foreach (TreeNode item in childs)
            {
                // skipNode is the freshly made copy, so skipping it stops the copy from being
                // copied into itself when the target lies inside this subtree. Non-condition nodes
                // are ignored.
                if (item == skipNode || item.NodeLog().LogType != NodeLogType.Condition) continue;

                var newCond = (Model.Query.LogCondition)item.NodeLog().Log;
                // The new node is then taken as the last child. This assumes AddCondition with -1
                // placed it at the end and the tree was updated through the change event.
                Condition.AddCondition(-1, newCond);
                ((NodeCondition)Node.Nodes[Node.Nodes.Count - 1].NodeLog()).CopyChilds(item.Nodes, skipNode);
            }
        }

        /// <summary>
        /// Unlike IsMoveTo, any LogConditions parent is accepted, including this node or one of its
        /// descendants.
        /// </summary>
        public override bool IsCopyTo(NodeLog parent, int position) => 
            parent.Log is LogConditions;

        public override NodeLog CopyTo(NodeLog parent, int position)
        {
            // If the target cannot hold conditions, this node is returned unchanged.
            if (!(parent.Log is LogConditions parentCond))
                return Node.NodeLog();

            parentCond.AddCondition(position, Condition);
            // The copy's node is found by position, which relies on AddCondition having inserted a
            // tree node there.
            var copyNode = parent.Node.Nodes[position];
            ((NodeCondition)copyNode.NodeLog()).CopyChilds(Node.Nodes, copyNode);
            return copyNode.NodeLog();
        }

        #endregion
        #endregion
    }
}
