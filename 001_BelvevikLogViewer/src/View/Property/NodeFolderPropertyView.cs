/*
 * Shows a NodeFolder's name, taken from the node text, and its path as two read-only rows in a
 * property grid.
 */
using Belvevik.LogViewer.Attribute;
using Belvevik.LogViewer.View.Node;

namespace Belvevik.LogViewer.View.Property
{
	public class NodeFolderPropertyView
	{
		private readonly NodeFolder _owner;

		internal NodeFolderPropertyView(NodeFolder folder)
		{
			_owner = folder;
		}

		[LocalizedDisplayName("LP_Name")]
		public string Name => _owner.Text;

		[LocalizedDisplayName("LP_Path")]
		public string Path => _owner.Path;
	}
}
