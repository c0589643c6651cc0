/*
 * Presents a NodeBook's log book in a property grid. Name, file mask and both colors write
 * straight through to the book. Path, the file and event counts and the date ranges have no
 * setters, so the grid shows them read-only, and each read fetches the book's current value.
 * DateConverter formats every date row.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Belvevik.LogViewer.Attribute;
using Belvevik.LogViewer.Converter;
using Belvevik.LogViewer.View.Node;

namespace Belvevik.LogViewer.View.Property
{
	public class NodeBookPropertyView
	{
		/// <summary>
		/// The tree node whose Book every property goes through; the view holds no values of its
		/// own.
		/// </summary>
		private readonly NodeBook _owner;

		internal NodeBookPropertyView(NodeBook book)
		{
			_owner = book;
		}

		[LocalizedDisplayName("LP_Name")]
		public string Name 
		{
			get => _owner.Book.Name;
			set => _owner.Book.Name = value;
		}

		[LocalizedDisplayName("LP_FileMask")]
		public string FileMask
		{
			get => _owner.Book.FileMask;
			set => _owner.Book.FileMask = value;
		}

		[LocalizedDisplayName("LP_Path")]
		public string Path => _owner.Book.Path;

		[LocalizedDisplayName("LP_ForeColor")]
		public Color ForeColor
		{
			get => _owner.Book.ForeColor;
			set => _owner.Book.ForeColor = value;
		}

		[LocalizedDisplayName("LP_BackColor")]
		public Color BackColor
		{
			get => _owner.Book.BackColor;
			set => _owner.Book.BackColor = value;
		}

		[LocalizedDisplayName("LP_AllFiles")]
		public int AllFiles => _owner.Book.AllFiles;

		[LocalizedDisplayName("LP_AllEvents")]
		public int AllEvents => _owner.Book.ParsedEvents;

		[LocalizedDisplayName("LP_MinDate")]
		[TypeConverter(typeof(DateConverter))]
		public DateTime MinimumDate => _owner.Book.MinDate;

		[LocalizedDisplayName("LP_MaxDate")]
		[TypeConverter(typeof(DateConverter))]
		public DateTime MaximumDate => _owner.Book.MaxDate;

		[LocalizedDisplayName("LP_SelectedFiles")]
		public int SelectedFiles => _owner.Book.SelectedFiles;

		[LocalizedDisplayName("LP_SelectedEvents")]
		public int SelectedEvents => _owner.Book.SelectedEvents;

		[LocalizedDisplayName("LP_MinDateSelected")]
		[TypeConverter(typeof(DateConverter))]
		public DateTime MinimumSelectedDate => _owner.Book.MinDateSelected;

		[LocalizedDisplayName("LP_MaxDateSelected")]
		[TypeConverter(typeof(DateConverter))]
		public DateTime MaximumSelectedDate => _owner.Book.MaxDateSelected;
	}
}
