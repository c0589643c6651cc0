/*
 * Ties model entities to WinForms tree nodes and keeps three-state checkboxes consistent. Each
 * NodeLog stores itself in its TreeNode's Tag, and when it has an entity it subscribes to
 * PropertyChange and records a (parent, child) pair in the entity's shared NodeLogLink. Checking
 * runs down through SetChecked, then SetCheckParent recomputes ancestors from their children, and
 * Unknown nodes never take part. Model events retext or repaint the node or add and remove
 * children through UpdateTree. ClearEvents undoes the subscription, tag and links before a node
 * leaves the tree.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using Belvevik.LogViewer.Model.Base;

namespace Belvevik.LogViewer.View.Node
{
  /// <summary>
  /// One entry of a singly linked list, pairing the NodeLog a child was created under (possibly
  /// null) with that child NodeLog.
  /// </summary>
  public class NodeLink
  {
    public readonly NodeLog Parent;
    public readonly NodeLog Child;

    public NodeLink Next;

    internal NodeLink(NodeLog parent, NodeLog child, NodeLink next)
    {
      Parent = parent;
      Child = child;
      Next = next;
    }
  }

  public class NodeLogLink
  {
    private NodeLink _root;

    public NodeLogLink()
    {
      _root = null;
    }

    /// <summary>
    /// Add prepends, so Parent and Child read only the newest link, or null when the list is empty.
    /// </summary>
    public NodeLog Parent
    {
      get { return _root?.Parent; }
    }

    public NodeLog Child
    {
      get { return _root?.Child; }
    }

    public NodeLink Add(NodeLog parent, NodeLog child)
    {
      return _root = new NodeLink(parent, child, _root);
    }

    public NodeLink FindParent(NodeLog nodeLog)
    {
      var link = _root;
      while (link != null && !ReferenceEquals(link.Parent, nodeLog)) link = link.Next;
      return link;
    }

    public bool Remove(NodeLink node)
    {
      var link = _root;
      NodeLink prevNode = null;
      while (link != null)
      {
        // NodeLink does not override Equals, so only the very same instance matches; only the
        // first match is unlinked.
        if (Equals(link, node))
        {
          if (prevNode == null)
          {
            _root = link.Next;
          }
          else prevNode.Next = link.Next;
          return true;
        }

        prevNode = link;
        link = link.Next;
      }

      return false;
    }

    /// <summary>
    /// Unlinks every link that names the node as parent or child. prevNode advances only past kept
    /// links, so consecutive removals still relink correctly.
    /// </summary>
    public void RemoveNode(NodeLog node)
    {
      var link = _root;
      NodeLink prevNode = null;
      while (link != null)
      {
        if (ReferenceEquals(link.Parent, node) || ReferenceEquals(link.Child, node))
        {
          if (prevNode == null)
          {
            _root = link.Next;
          }
          else prevNode.Next = link.Next;
        }
        else prevNode = link;

        link = link.Next;
      }
    }
  }

    public abstract class NodeLog
    {
        #region Переменные

        public TreeNode Node;

        public Model.Base.LogDisposable Log;

        #endregion

        #region Конструктор

        protected NodeLog(Model.Base.LogDisposable log, NodeLog parentNode = null , ContextMenuStrip menu = null)
        {
            if (log != null)
            {
                Log = log;
                if (Log.NodesLinks is null)
                    Log.NodesLinks = new NodeLogLink();

                // The link is prepended to the entity's shared list; UpdateTree later reads it to
                // find which tree node to remove for this entity.
                Log.NodesLinks.Add(parentNode, this);
                Log.PropertyChange += OnPropertyChange;
            }

            Node = new TreeNode { Tag = this, ContextMenuStrip = menu, StateImageIndex = 0 };
        }
        #endregion

        #region Свойства

        /// <summary>
        /// Static, so while any node is running its Checked setter, Checked sets on every node are
        /// ignored.
        /// </summary>
        protected static bool IsFreeze { get; private set; }

        public bool Checked
        {
            get => (int)State > 0;
            set
            {
                if (IsFreeze)
                    return;
                IsFreeze = true;

                // Order matters: the subtree is set first, then ancestors are recomputed from
                // their updated children, and then Helper.LogModel.UpdateEvents runs.
                SetChecked(value);
                Node.Parent?.NodeLog().SetCheckParent();
                Helper.LogModel.UpdateEvents();

                IsFreeze = false;
            }
        }

        public virtual NodeCheckState State
        {
            get => (NodeCheckState)Node.StateImageIndex;
            protected set
            {
                if (Node.StateImageIndex != (int)value)
                    Node.StateImageIndex = (int)value;
            }
        }

        public abstract NodeLogType LogType { get; }

        public abstract string Text { get; }

        public abstract object Property { get; }

        public virtual bool IsMove => false;

        public virtual bool IsCopy => false;

        #endregion

        #region Методы

        #region Checked

        /// <summary>
        /// An Unknown node returns at once and its subtree is left untouched. Otherwise children
        /// reporting Unknown do not vote, the first known child sets the result and any differing
        /// child makes it PartCheck. For example, children Check, Unknown, None give PartCheck;
        /// with no known child the requested Check or None is kept.
        /// </summary>
        protected virtual NodeCheckState SetChecked(bool check)
        {
            var oldState = State;
            if (oldState == NodeCheckState.Unknown)
                return oldState;

            var state = check ? NodeCheckState.Check : NodeCheckState.None;
            bool first = false;
            foreach (var child in Node.Nodes)
            {
                var childState = ((TreeNode)child).NodeLog().SetChecked(check);
                if (childState == NodeCheckState.Unknown)
                    continue;

                if (!first)
                {
                    first = true;
                    state = childState;
                }
                else if (state != childState)
                    state = NodeCheckState.PartCheck;
            }

            State = state;
            return state;
        }

        //Обновление состояния чекбокса родительского TreeNode.
        protected void SetCheckParent()
        {
            // Unlike SetChecked, this only reads the children's current states. With no known
            // child the node keeps its own state, and a PartCheck child or two differing children
            // give PartCheck and end the scan early.
            var state = State;
            var childrenState = NodeCheckState.Unknown;
            //Пробегаемся по всем дочерним узлам
            foreach (TreeNode node in Node.Nodes)
            {
                var childState = node.NodeLog().State;
                if (childState == NodeCheckState.Unknown) continue;
                if (childrenState == NodeCheckState.Unknown)
                    childrenState = childState;
                else if (childState == NodeCheckState.PartCheck || childrenState != childState)
                {
                    childrenState = NodeCheckState.PartCheck;
                    break;
                }
            }

            //Указываем состояние родительского узла
            if (childrenState != NodeCheckState.Unknown)
                state = childrenState;
            State = state;

            //Если есть родительский узел то вначинаем обновлять и его состояние
            var parent = Node.Parent;
            if (parent == null) return;

            parent.NodeLog().SetCheckParent();
        }

        #endregion

        #region OnPropertyChange

        protected virtual void OnPropertyChange(object sender, PropertyChangeEventArgs eventArgs)
        {
            switch (eventArgs.Action)
            {
                // The text is refreshed only when InvokeRequired is false, that is, on the thread
                // owning the TreeView; a call from another thread leaves the old text.
                case PropertyChangeAction.Change:
                    //Если свойство Name был обновлен то обновляем текст TreeNode
                    if (!Node.TreeView.InvokeRequired && Node.Text != Text)
                        Node.Text = Text;

                    //Если свойство ForeColor или BackColor то обновляем Invalidate 
                    switch (eventArgs.PropertyName)
                    {
                        case LogEntity.PropertyForeColor:
                        case LogEntity.PropertyBackColor:
                            Node.TreeView.Invalidate();
                            break;
                    }
                    break;

                case PropertyChangeAction.Dispose:
                    Remove();
                    break;
            }
        }
        //Обновление дочерних узлов где элементы связанны (книги, запросы, файлы plc)
        // --eventArgs - аргумент события
        // --items - Элементы которые обновились
        // --creater - Новый нод который был создат при обновление элемента
        public void UpdateTree(PropertyChangeEventArgs eventArgs, IList items, Func<LogEntity, NodeLog> creater)
        {
            NodeLog parent = null;

            switch (eventArgs.Action)
            {
                case PropertyChangeAction.AddNew:
                    // A null Value means the whole list changed: a node is created for every item
                    // and each new node's parent is recomputed.
                    if (eventArgs.Value is null)
                    {
                        foreach (var entity in items)
                            creater((LogEntity)entity).Node.Parent.NodeLog().SetCheckParent();
                    }
                    else
                        parent = creater((LogEntity)eventArgs.Value).Node.Parent.NodeLog();
                    break;

                case PropertyChangeAction.Remove:
                    if (eventArgs.Value is null)
                    {
                        // A null Value clears all children but keeps this node's own subscription.
                        parent = this;
                        _removeNodes();
                    }
                    else
                    {
                        var nodesLinks = ((LogDisposable)eventArgs.Value).NodesLinks;
                        // Parent on the newest link is null when the entity's node was created
                        // without a parent NodeLog, as book nodes are; that single node is
                        // removed.
                        if (nodesLinks.Parent is null)
                        {
                            parent = nodesLinks.Child.Node.Parent.NodeLog();
                            nodesLinks.Child.Remove();
                        }
                        else
                        {
                            // Otherwise the node created under this owner is removed. Then each
                            // NodeFolder left empty is removed too, walking up to the first
                            // non-empty or non-folder ancestor.
                            var find = nodesLinks.FindParent(this);
                            parent = find.Child.Node.Parent.NodeLog();
                            find.Child.Remove();

                            while (parent is NodeFolder folder && folder.Node.Nodes.Count == 0)
                            {
                                parent = folder.Node.Parent.NodeLog();
                                folder.Remove();
                            }
                        }
                    }
                    break;
            }

            if (parent != null)
                parent.SetCheckParent();
            else SetCheckParent();
        }

        private void _removeNodes()
        {
            // Passing false keeps this node's subscription, tag and links while every descendant
            // loses theirs.
            ClearEvents(false);
            Node.Nodes.Clear();
        }

        #endregion

        public void Remove()
        {
            // Detaches the subtree's events before removing the node; afterwards Node is null, so
            // this instance must not be used again.
            ClearEvents(true);
            Node.Remove();
            Node = null;
        }

        #region Clear Events

        /// <summary>
        /// Recurses into children first, while Node is still valid. Clearing Tag stops the tree
        /// node resolving to this instance, and RemoveNode drops its links.
        /// </summary>
        protected virtual void ClearEvents(bool self)
        {
            foreach (TreeNode child in Node.Nodes)
            {
                ((NodeLog)child.Tag).ClearEvents(true);
            }
            if (!self)
                return;
            Log.PropertyChange -= OnPropertyChange;
            Node.Tag = null;
            Log.NodesLinks.RemoveNode(this);
            Log = null;
        }

        #endregion

        #region Поиск

        /// <summary>
        /// Searches only direct children, comparing Text exactly, and returns null when none match.
        /// </summary>
        public NodeLog FindNodeByText(string text)
        {
            return Node.Nodes.Cast<TreeNode>()
                .Select(node => node.NodeLog())
                .FirstOrDefault(nodeLog => nodeLog.Text == text);
        }

        #endregion

        #region Drag and Drop

        /// <summary>
        /// The defaults refuse drag-and-drop; MoveTo and CopyTo return this node unchanged.
        /// </summary>
        public virtual bool IsMoveTo(NodeLog newParent) => false;

        public virtual bool IsCopyTo(NodeLog newParent, int position) => false;

        public virtual NodeLog MoveTo(NodeLog newParent, int position) => this;

        public virtual NodeLog CopyTo(NodeLog newParent, int position) => this;

        #region Проверить вложенность

        /// <summary>
        /// True only when this node is a proper ancestor of node. For this &gt; A &gt; B,
        /// ContainsNode(B) reaches A, whose parent is this, while ContainsNode(this.Node) is false.
        /// </summary>
        protected bool ContainsNode(TreeNode node) =>
            node.Parent != null && (Node == node.Parent || ContainsNode(node.Parent));

        #endregion

        #endregion
        #endregion
    }
}
