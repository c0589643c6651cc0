/*
 * Tree node for one query. Its label adds the found file and event counts while the query is not
 * dirty, and child nodes for the query's conditions are rebuilt as they change. Check and uncheck
 * requests are passed to the model through AddChangedQuery, with 0 on check and 1 on uncheck.
 * Change notices from other threads are run on the tree view's thread, since WinForms controls
 * must be used on their own thread. The node can move within a query list and be copied into a
 * query list or a conditions node.
 */
using System;
using System.Windows.Forms;

using Belvevik.LogViewer.Model;
using Belvevik.LogViewer.Model.Base;
using Belvevik.LogViewer.Model.Query;
using Belvevik.LogViewer.View.Property;

namespace Belvevik.LogViewer.View.Node {
	public class NodeQuery : NodeLog {
		public readonly LogQuery Query;

		public NodeQuery (LogQuery owner, ContextMenuStrip menu) : base (owner, null, menu) {
			Query = owner;
			Node.StateImageIndex = (int) NodeCheckState.Unknown;
		}

		public override NodeLogType LogType {
			get { return NodeLogType.Query; }
		}

		public override string Text {
			get {
				// Example label when not dirty: "Errors (3 : 120)".
				return Query.IsDirty
					? Query.Name
					: $"{Query.Name} ({Query.FoundFilesCount} : {Query.FoundEventsCount})";
			}
		}

		public override object Property {
			get { return new NodeQueryPropertyView (this); }
		}

		public override NodeCheckState State {
			get { return (NodeCheckState) Node.StateImageIndex; }
			protected set {
				// A query with no content can only be Unknown, whatever state is asked for.
				if (value != NodeCheckState.Unknown && Query.IsEmpty)
					value = NodeCheckState.Unknown;

				base.State = value;
			}
		}

		public override bool IsMove {
			get { return true; }
		}

		public override bool IsCopy {
			get { return true; }
		}

		public NodeLog CreateCondition (LogCondition condition) {
			var nodeCondition = new NodeCondition (condition, Node.ContextMenuStrip);
			// The node is inserted at the condition's index in the query so that tree order
			// matches model order, and then child conditions are built recursively.
			Node.Nodes.Insert (Query.IndexCondition (condition), nodeCondition.Node);
			foreach (var logChild in condition.Conditions)
				nodeCondition.CreateCondition (logChild);
			return nodeCondition;
		}

		private void _checkState () {
			// A checked query that became dirty is unchecked; when frozen the check is cleared
			// without the usual change path, then the parent is updated by hand. A checked query
			// that is not dirty keeps its check.
			if (Checked && Query.IsDirty) {
				if (IsFreeze) {
					SetChecked (false);
					SetCheckParent ();
				} else {
					Checked = false;
				}
			} else if (!Checked) {
				State = NodeCheckState.None;
				SetCheckParent ();
			}
		}

		protected override void OnPropertyChange (object sender, PropertyChangeEventArgs eventArgs) {
			switch (eventArgs.PropertyName) {
			case LogCondition.PropertyConditions:
				UpdateTree (eventArgs, Query.Conditions, condition => CreateCondition ((LogCondition) condition));
				break;
			case nameof (LogQuery.UpdateCondition):
			case nameof (LogQuery.UpdateEvents):
				if (Node.TreeView.InvokeRequired)
					Node.TreeView.Invoke ((Action) _checkState);
				else
					_checkState ();
				break;
			default:
				base.OnPropertyChange (sender, eventArgs);
				break;
			}
		}

		protected override NodeCheckState SetChecked (bool check) {
			// Uncheck is reported before the guard, so a query that cannot run is still reported
			// as unchecked. Check is reported only after the guard passes.
			if (!check)
				Helper.LogModel.AddChangedQuery (1, Query);

			// With no conditions or no loaded events there is nothing to evaluate, so the node
			// shows Unknown and the base check is not applied.
			if (Query.Conditions.Count < 1 || !Helper.LogModel.ExistsEvents) {
				State = NodeCheckState.Unknown;
				return NodeCheckState.Unknown;
			}

			if (check)
				Helper.LogModel.AddChangedQuery (0, Query);

			return base.SetChecked (check);
		}

		public override bool IsMoveTo (NodeLog parent) {
			return parent.LogType == NodeLogType.Queries;
		}

		public override bool IsCopyTo (NodeLog parent, int position) {
			return parent.LogType == NodeLogType.Queries || parent.Log is LogConditions;
		}

		public override NodeLog MoveTo (NodeLog parent, int position) {
			if (parent.LogType != NodeLogType.Queries)
				return this;

			((LogQueries) parent.Log).MoveQuery (Node.Index, position);
			Node.Parent.Nodes.RemoveAt (Node.Index);
			parent.Node.Nodes.Insert (position, Node);
			return this;
		}

		private void _copyChilds (TreeNodeCollection childs) {
			foreach (TreeNode child in childs) {
				if (child.NodeLog ().LogType != NodeLogType.Condition)
					continue;
				// The condition is appended, so the last child node is the one just created and
				// receives the source's nested children.
				Query.AddCondition (-1, (LogCondition) child.NodeLog ().Log);
				((NodeCondition) Node.Nodes[Node.Nodes.Count - 1].NodeLog ()).CopyChilds (child.Nodes, null);
			}
		}

		public override NodeLog CopyTo (NodeLog parent, int position) {
			TreeNode node = Node;
			if (parent.LogType == NodeLogType.Queries) {
				((LogQueries) parent.Log).AddQuery (position, Query);
				// The node now at position is taken as the new copy and filled with this node's
				// condition children.
				node = parent.Node.Nodes[position];
				((NodeQuery) node.NodeLog ())._copyChilds (Node.Nodes);
			} else if (parent.Log is LogConditions) {
				// Dropped on a conditions node, the query's child nodes are copied in at
				// consecutive positions, and the parent node is returned.
				foreach (TreeNode child in Node.Nodes)
					child.NodeLog ().CopyTo (parent, position++);

				node = parent.Node;
			}
			return node.NodeLog ();
		}
	}
}
