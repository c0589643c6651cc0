/*
 * Shows a NodeFile's log file in a property grid. The name, path, event count and date range are
 * read-only. Both colors write straight to the file. A nested Safety group appears only when the
 * file carries a safety log.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Belvevik.LogViewer.Attribute;
using Belvevik.LogViewer.Converter;
using Belvevik.LogViewer.View.Node;

namespace Belvevik.LogViewer.View.Property
{
	public class NodeFilePropertyView
	{
		private readonly NodeFile _owner;
		/// <summary>
		/// Cache for the Safety sub-view, filled on the first read that finds a safety log.
		/// </summary>
		private SafetyPropertyView _safety;

		internal NodeFilePropertyView(NodeFile file)
		{
			_owner = file;
		}

		[LocalizedDisplayName("LP_Name")]
		public string Name => _owner.Text;

		[LocalizedDisplayName("LP_Path")]
		public string Path => _owner.File.FilePath.Path;

		[LocalizedDisplayName("LP_AllEvents")]
		public int AllEvents => _owner.File.Events?.Length ?? 0;

		[LocalizedDisplayName("LP_MinDate")]
		[TypeConverter(typeof(DateConverter))]
		public DateTime MinimumDate => _owner.File.MinDate;

		[LocalizedDisplayName("LP_MaxDate")]
		[TypeConverter(typeof(DateConverter))]
		public DateTime MaximumDate => _owner.File.MaxDate;

		[LocalizedDisplayName("LP_ForeColor")]
		public Color ForeColor
		{
			get => _owner.File.ForeColor;
			set => _owner.File.ForeColor = value;
		}

		[LocalizedDisplayName("LP_BackColor")]
		public Color BackColor
		{
			get => _owner.File.BackColor;
			set => _owner.File.BackColor = value;
		}

		/// <summary>
		/// Builds the sub-view on first read and caches it. While SafetyLog is null it returns null
		/// without caching, so a later read tries again. Once cached, it stays tied to the log it
		/// was built from.
		/// </summary>
		public SafetyPropertyView Safety => _safety ?? (_safety = (_owner.File.SafetyLog != null) ? new SafetyPropertyView(_owner.File.SafetyLog) : null);

	}
}
