/*
 * Shows a log book as a tree node and keeps its subtree in step with the model. Child books are
 * built recursively, files go under a settings-named folder and then a per-file-name folder, and
 * Books and Files changes are passed to UpdateTree. Non-book children are kept ahead of child
 * books, so inserts, moves and copies add the count of those leading nodes to the model index. A
 * book without files stays in the Unknown check state.
 */
using Belvevik.LogViewer.Model;
using Belvevik.LogViewer.Model.Base;
using Belvevik.LogViewer.View.Property;
using System;
using System.Windows.Forms;

namespace Belvevik.LogViewer.View.Node
{
  public class NodeBook : NodeLog
  {
    public NodeBook(LogDisposable book, ContextMenuStrip menu)
      : base(book, null, menu)
    {
      // Starts as Unknown; base SetChecked returns early on Unknown, so only SetCheckParent can
      // later give this node a state.
      Node.StateImageIndex = (int)NodeCheckState.Unknown;
    }

    public LogBook Book
    {
      get { return (LogBook)Log; }
    }

    public override NodeLogType LogType
    {
      get { return NodeLogType.Book; }
    }

    public override string Text
    {
      get { return Book.Name; }
    }

    public override object Property
    {
      get { return new NodeBookPropertyView(this); }
    }

    public override NodeCheckState State
    {
      get { return (NodeCheckState)Node.StateImageIndex; }
      protected set
      {
        // While the book has no files, every state assigned here becomes Unknown.
        if (value != NodeCheckState.Unknown && !Book.ExistsFiles)
        {
          value = NodeCheckState.Unknown;
        }
        base.State = value;
      }
    }

    public override bool IsMove
    {
      get { return Node.Parent != null; }
    }

    public override bool IsCopy
    {
      get { return true; }
    }

    /// <summary>
    /// Reuses either folder when a direct child already has that exact text; the file node itself
    /// is always new.
    /// </summary>
    private NodeLog _createFileBookNode(LogFile logFile)
    {
      //  --/LogBookFiles/../LogFile.xml
      var node = Node;
      var logBookFiles = node.NodeLog().FindNodeByText(Properties.Settings.Default.LogBookFiles);
      if (logBookFiles == null)
      {
        logBookFiles = new NodeFolder(Book, Book.Path, Properties.Settings.Default.LogBookFiles);
        // Index 0 keeps this folder ahead of child books, which the leading-node counts in
        // CreateBook, MoveTo and CopyTo expect.
        node.Nodes.Insert(0, logBookFiles.Node);
      }
      node = logBookFiles.Node;

      var logFolder = node.NodeLog().FindNodeByText(logFile.FilePath.Name);
      if (logFolder == null)
      {
        logFolder = new NodeFolder(Book, Book.Path, logFile.FilePath.Name);
        node.Nodes.Add(logFolder.Node);
      }
      node = logFolder.Node;

      var logFileNode = new NodeBookFile(this, logFile);
      node.Nodes.Add(logFileNode.Node);

      return logFileNode;
    }

    public NodeLog CreateBook(LogBook book)
    {
      var nodeBook = new NodeBook(book, Node.ContextMenuStrip);
      var position = Book.Books.IndexOf(book);
      // The loop below counts leading non-book children. For example, with the files folder at
      // index 0 and the book at index 1 of Books, the new node goes to tree index 2.
      var addition = 0;
      while (addition < Node.Nodes.Count && Node.Nodes[addition].NodeLog().LogType != NodeLogType.Book) addition++;
      Node.Nodes.Insert(position + addition, nodeBook.Node);
      foreach (var logBook in book.Books)
      {
        nodeBook.CreateBook(logBook);
      }
      return nodeBook;
    }

    protected override void OnPropertyChange(object sender, PropertyChangeEventArgs e)
    {
      switch (e.PropertyName)
      {
        case nameof(Book.Books):
          UpdateTree(e, Book.Books, x => CreateBook((LogBook)x));
          break;

        case nameof(Book.Files):
          UpdateTree(e, Book.Files, x => _createFileBookNode((LogFile)x));
          break;

        default:
          base.OnPropertyChange(sender, e);
          break;
      }
    }

    protected override NodeCheckState SetChecked(bool check)
    {
      if (!Book.ExistsFiles)
      {
        State = NodeCheckState.Unknown;
        return NodeCheckState.Unknown;
      }

      return base.SetChecked(check);
    }

    public override bool IsMoveTo(NodeLog parent)
    {
      // ContainsNode covers descendants but not the node itself, hence the separate reference
      // check.
      return !ReferenceEquals(this, parent) && parent.LogType == NodeLogType.Book && !ContainsNode(parent.Node);
    }

    public override bool IsCopyTo(NodeLog parent, int position)
    {
      // A copy may land only at the end or before a child book, never among the leading non-book
      // nodes.
      return parent.LogType == NodeLogType.Book && (position == parent.Node.Nodes.Count || parent.Node.Nodes[position].NodeLog().LogType == NodeLogType.Book);
    }

    public override NodeLog MoveTo(NodeLog parent, int position)
    {
      if (ReferenceEquals(this, parent) || parent.LogType != NodeLogType.Book || ContainsNode(parent.Node)) return this;

      var addition = 0;
      while (addition < parent.Node.Nodes.Count && parent.Node.Nodes[addition].NodeLog().LogType != NodeLogType.Book) addition++;
      // For example, with one folder node, a drop at position 0 becomes 1 and the model index
      // becomes 0.
      if (position < addition) position = addition;

      ((LogBook)parent.Log).MoveBook(Book, position - addition);
      Node.Parent.Nodes.RemoveAt(Node.Index);
      parent.Node.Nodes.Insert(position, Node);

      return this;
    }

    /// <summary>
    /// Copies book children recursively and skips skipNode, so a copy placed inside its own source
    /// is not copied again.
    /// </summary>
    private void _copyChilds(TreeNodeCollection childs, TreeNode skipNode)
    {
      foreach (TreeNode child in childs)
        if (!Equals(child, skipNode) && child.NodeLog().LogType == NodeLogType.Book)
        {
          var book = (LogBook)child.NodeLog().Log;
          // The last child tree node is then taken as the node for this added book.
          Book.AddBook(-1, book);

          ((NodeBook)Node.Nodes[Node.Nodes.Count - 1].NodeLog())._copyChilds(child.Nodes, skipNode);
        }
    }

    public override NodeLog CopyTo(NodeLog parent, int position)
    {
      var node = Node;
      if (parent.LogType != NodeLogType.Book) return node.NodeLog();

      var addition = 0;
      while (addition < parent.Node.Nodes.Count && parent.Node.Nodes[addition].NodeLog().LogType != NodeLogType.Book) addition++;
      if (position < addition) position = addition;

      ((LogBook)parent.Log).AddBook(position - addition, Book);
      // The copy is read back from the tree at the clamped position.
      node = parent.Node.Nodes[position];
      ((NodeBook)node.NodeLog())._copyChilds(Node.Nodes, node);
      return node.NodeLog();
    }
  }
}
