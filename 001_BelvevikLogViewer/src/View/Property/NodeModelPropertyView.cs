/*
 * Presents a NodeModel's model in a property grid. Name, syslog flag, path and base point write
 * straight to the model. Path is edited through SelectedPathEditor, and the base point is
 * formatted by DateConverter. The counters are read-only and read from the model on every access.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Belvevik.LogViewer.Attribute;
using Belvevik.LogViewer.Converter;
using Belvevik.LogViewer.Editor;
using Belvevik.LogViewer.View.Node;

namespace Belvevik.LogViewer.View.Property
{
	public class NodeModelPropertyView
	{
		private readonly NodeModel _owner;

		internal NodeModelPropertyView(NodeModel model)
		{
			_owner = model;
		}

		[LocalizedDisplayName("LP_Name")]
		public string Name 
		{
			get => _owner.Model.Name;
			set => _owner.Model.Name = value;
		}

		[LocalizedDisplayName("LP_UseSyslog")]
		public bool Syslog 
		{
			get => _owner.Model.Syslog;
			set => _owner.Model.Syslog = value;
		}

		/// <summary>
		/// The path gets SelectedPathEditor's editor in the grid instead of plain text entry.
		/// </summary>
		[Editor(typeof(SelectedPathEditor), typeof(UITypeEditor))]
		[LocalizedDisplayName("LP_Path")]
		public string Path
		{
			get => _owner.Model.Path;
			set => _owner.Model.Path = value;
		}

		[LocalizedDisplayName("LP_BasePoint")]
		[TypeConverter(typeof(DateConverter))]
		public DateTime BasePoint
		{
			get => _owner.Model.BasePoint;
			set => _owner.Model.BasePoint = value;
		}

		[LocalizedDisplayName("LP_AllFiles")]
		public int AllFiles => _owner.Model.CountAllFiles;

		[LocalizedDisplayName("LP_AllEvents")]
		public int AllEvents => _owner.Model.CountParsedEvents;

		[LocalizedDisplayName("LP_SelectedFiles")]
		public int SelectedFiles => _owner.Model.ParsedFiles.Count;

		[LocalizedDisplayName("LP_SelectedEvents")]
		public int SelectedEvents => _owner.Model.CountSelectedEvents;
	}
}
