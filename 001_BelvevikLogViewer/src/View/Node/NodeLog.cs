namespace Belvevik.LogViewer.View.Node
{
  /// <summary>
  /// One entry in a singly linked list of parent/child node pairs.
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

  /// <summary>
  /// Linked list of links, newest first; Parent and Child give the most recently added pair, or
  /// null when the list is empty.
  /// </summary>
  public class NodeLogLink
  {
    private NodeLink _root;

    public NodeLogLink()
    {
      _root = null;
    }

    public NodeLog Parent
    {
      get { return _root?.Parent; }
    }

    public NodeLog Child
    {
      get { return _root?.Child; }
    }

    /// <summary>
    /// Prepends, so FindParent returns the newest link for a parent.
    /// </summary>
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
        // Removes only the first match, then returns.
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
    /// Drops every link in which the node is parent or child; prevNode moves forward only past kept
    /// links, so runs of adjacent matches are all unlinked.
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
}
