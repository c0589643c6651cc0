/*
 * Presents a NodePlc's PLC in a property grid, split into editable common settings and read-only
 * statistics. Name, IP address, colors and time offset write straight to the PLC. The path is read
 * from the PLC but changed through the node. OffsetFrom and OffsetTo have no setters and read the
 * current offset's bounds.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Net;
using Belvevik.LogViewer.Attribute;
using Belvevik.LogViewer.Converter;
using Belvevik.LogViewer.Editor;
using Belvevik.LogViewer.Model;
using Belvevik.LogViewer.View.Node;

namespace Belvevik.LogViewer.View.Property
{
	public class NodePlcPropertyView
	{
		/// <summary>
		/// The tree node whose Plc most properties read; the path setter calls the node itself.
		/// </summary>
		private readonly NodePlc _owner;

		internal NodePlcPropertyView(NodePlc plc)
		{
			_owner = plc;
		}

		#region Common properties

		[LocalizedDisplayName("LP_Name")]
		public string Name 
		{
			get => _owner.Plc.Name;
			set => _owner.Plc.Name = value;
		}
		
		/// <summary>
		/// Only IpAddress carries a Category attribute, so the other rows fall under the grid's
		/// default category.
		/// </summary>
		[Category("Common")]
		[LocalizedDisplayName("LP_IpAddress")]
		[TypeConverter(typeof(IpAddressConverter))]
		public IPAddress IpAddress 
		{
			get => _owner.Plc.Ip;
			set => _owner.Plc.Ip = value;
		}

		[Editor(typeof(SelectedPathEditor), typeof(UITypeEditor))]
		[LocalizedDisplayName("LP_Path")]
		public string Path
		{
			// Reads the PLC's full log path, but a new value goes to the node's ChangePath rather
			// than straight onto the PLC.
			get => _owner.Plc.LogPath.FullPath;
			set => _owner.ChangePath(value);
		}

		[LocalizedDisplayName("LP_ForeColor")]
		public Color ForeColor
		{
			get => _owner.Plc.ForeColor;
			set => _owner.Plc.ForeColor = value;
		}

		[LocalizedDisplayName("LP_BackColor")]
		public Color BackColor
		{
			get => _owner.Plc.BackColor;
			set => _owner.Plc.BackColor = value;
		}

		[LocalizedDisplayName("LP_Offset")]
		[LocalizedDescription("LD_Offset")]
		[TypeConverter(typeof(TimeOffsetConverter))]
		[Editor(typeof(TimeOffsetEditor), typeof(UITypeEditor))]
		public TimeOffset Offset 
		{
			get => _owner.Plc.Offset;
			set => _owner.Plc.Offset = value;
		}

		[LocalizedDisplayName("LP_OffsetFrom")]
		[TypeConverter(typeof(DateConverter))]
		public DateTime OffsetFrom
		{
			// No setter: this row only reflects the From bound of the current Offset.
			get => _owner.Plc.Offset.From;
		}

		[LocalizedDisplayName("LP_OffsetTo")]
		[TypeConverter(typeof(DateConverter))]
		public DateTime OffsetTo
		{
			// Read-only mirror of the current Offset's To bound.
			get => _owner.Plc.Offset.To;
		}

		#endregion

		#region Info properties

		[LocalizedDisplayName("LP_AllFiles")]
		public int AllFiles => _owner.Plc.AllFilesCount;

		[LocalizedDisplayName("LP_AllEvents")]
		public int AllEvents => _owner.Plc.ParsedEventsCount;

		[LocalizedDisplayName("LP_MinDate")]
		[TypeConverter(typeof(DateConverter))]
		public DateTime MinimumDate => _owner.Plc.MinDate;

		[LocalizedDisplayName("LP_MaxDate")]
		[TypeConverter(typeof(DateConverter))]
		public DateTime MaximumDate => _owner.Plc.MaxDate;

		[LocalizedDisplayName("LP_SelectedFiles")]
		public int SelectedFiles => _owner.Plc.SelectedFilesCount;

		[LocalizedDisplayName("LP_SelectedEvents")]
		public int SelectedEvents => _owner.Plc.SelectedEventsCount;

		[LocalizedDisplayName("LP_MinDateSelected")]
		[TypeConverter(typeof(DateConverter))]
		public DateTime MinimumSelectedDate => _owner.Plc.MinDateSelected;

		[LocalizedDisplayName("LP_MaxDateSelected")]
		[TypeConverter(typeof(DateConverter))]
		public DateTime MaximumSelectedDate => _owner.Plc.MaxDateSelected;

		#endregion
	}
}
