/*
 * Tree node for a LogPlc. It mirrors the LogPlc's file list as child nodes and can nest them under
 * folder nodes built from the path between the LogPlc's log path and each file. The node can be
 * moved among the model's LogPlc nodes, with the model reordered to match. Changing the path
 * unchecks the node before the new path is handed to the LogPlc.
 */
using System.Windows.Forms;
using Belvevik.LogViewer.Model;
using Model = Belvevik.LogViewer.Model;
using System;
using System.Linq;
using Belvevik.LogViewer.Properties;

namespace Belvevik.LogViewer.View.Node
{
    public class NodePlc : NodeLog
    {
        #region Конструктор

        public NodePlc(Model.Base.LogDisposable plc, ContextMenuStrip menu) : base(plc, null, menu)
        {
        }

        #endregion

        #region Свойства

        public Model.LogPlc Plc => (Model.LogPlc)Log;

        public override NodeLogType LogType => NodeLogType.Plc;

        public override string Text => Plc.Name;

        public override object Property => new Property.NodePlcPropertyView(this);

        public override bool IsMove => true;

        #endregion

        #region Методы

        public void ChangePath(string value)
        {
            Checked = false;
            Plc.ChangePath(value);
        }

        private NodeLog _createFilePlcNode(Model.LogFile logFile, bool createFolder)
        {
            var plc = logFile.Plc;
            TreeNode parent = Node;
            NodeLog newNode;
            if (createFolder)
            {
                // Example with a backslash separator: log path C:\L has length 4, and file
                // C:\L\a\b\f.txt has length 14 with NameExt f.txt of length 5. That gives indexEnd
                // = 14-4-1-5-1 = 3, so Substring(5, 3) yields a\b, which splits into a and b.
                var indexSub = plc.LogPath.FullPath.Length;
                var indexEnd = logFile.FilePath.FullPath.Length - indexSub - 1 - logFile.FilePath.NameExt.Length - 1;
                // indexEnd is zero or less when the file sits directly in the log path, so no
                // folder nodes are made.
                if (indexEnd > 0)
                {
                    var folders = logFile.FilePath.FullPath.Substring(indexSub + 1, indexEnd).Split(LogPath.Separator);
                    foreach (var folder in folders)
                    {
                        // indexSub moves past each folder and its separator, so Substring(0,
                        // indexSub) is that folder's full path.
                        indexSub += folder.Length + 1;
                        // An existing child with the same text is reused, so files in one folder
                        // share folder nodes.
                        newNode = parent.NodeLog().FindNodeByText(folder);
                        if (newNode is null)
                        {
                            newNode = new NodeFolder(plc, logFile.FilePath.FullPath.Substring(0, indexSub), folder);
                            parent.Nodes.Add(newNode.Node);
                        }

                        parent = newNode.Node;
                    }
                }
            }

            // A further NodeFolder named by FilePath.Name is placed between the folder level and
            // the file node. It is reused when one with that text already exists.
            newNode = parent.NodeLog().FindNodeByText(logFile.FilePath.Name);
            if (newNode is null)
            {
                newNode = new NodeFolder(plc, logFile.FilePath.Path, logFile.FilePath.Name);
                parent.Nodes.Add(newNode.Node);
            }

            parent = newNode.Node;
            var nodeFile = new NodePlcFile(logFile, this);

            parent.Nodes.Add(nodeFile.Node);
            return nodeFile;
        }

        protected override void OnPropertyChange(object sender, Model.Base.PropertyChangeEventArgs e)
        {
            var plc = (Model.LogPlc)sender;
            switch (e.PropertyName)
            {
                case LogPlc.PropertyFiles:
                    // ShowFolders is read on each creation, so files added after the setting
                    // changes follow the new value.
                    UpdateTree(e, plc.Files, (file) => _createFilePlcNode((Model.LogFile)file, Settings.Default.ShowFolders));
                    break;
                default:
                    base.OnPropertyChange(sender, e);
                    break;
            }
        }

        #region CheckMove

        /// <summary>
        /// Dropping onto another LogPlc node is also allowed; MoveTo turns it into that node's
        /// position under the model.
        /// </summary>
        public override bool IsMoveTo(NodeLog parent) =>
            parent.LogType == NodeLogType.Model || parent.LogType == NodeLogType.Plc;

        public override NodeLog MoveTo(NodeLog parent, int position)
        {
            if (parent.LogType == NodeLogType.Plc)
            {
                // A LogPlc target is replaced by its parent, and the target's index becomes the
                // insert position.
                position = parent.Node.Index;
                parent = parent.Node.Parent.NodeLog();
            }

            // A parent other than the model, or a move to the current index, leaves everything
            // unchanged.
            if (parent.LogType != NodeLogType.Model || Node.Index == position)
                return this;

            ((Model.LogModel)Log.Owner).MovePlc(Node.Index, position);

            // The model is reordered before the TreeNode is removed, because MovePlc needs the
            // current Node.Index.
            Node.Parent.Nodes.Remove(Node);
            parent.Node.Nodes.Insert(position, Node);
            return this;
        }

        #endregion

        #endregion
    }
}
