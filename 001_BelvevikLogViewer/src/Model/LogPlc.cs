/*
 * Models one PLC as a folder of log files. RefreshFiles rebuilds Files from every file under
 * LogPath, and the date and count properties add up over those files or over only those in a book.
 * ReadXml and WriteXml store the path, name, time offset and IP as XML attributes. Changing the
 * offset through its setter drops parsed events across the whole model, because LogFile computes
 * each event Index from it. ChangePath refuses a folder already used by another PLC, then reloads
 * the files.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;
using Belvevik.LogViewer.Converter;
using Belvevik.LogViewer.Model.Base;
using Belvevik.LogViewer.Properties;
using Settings = Belvevik.LogViewer.Properties.Settings;

namespace Belvevik.LogViewer.Model
{
	public class LogPlc : LogColorEntity
	{
		private string _name = null;
		private TimeOffset _offset;

		public List<LogFile> Files {get;} = new List<LogFile>();
		public const string PropertyFiles = nameof(Files);

		public LogPlc(LogModel model, string path) : base(model)
		{
			LogPath = new LogPath(path);
		}

		internal TimeOffset Offset
		{
			get => _offset;
			set
			{
				// An equal offset does nothing. A change between two empty offsets only stores the
				// new value, with no clearing or notification.
				if (_offset.Equals(value))
					return;

				var lastValue = _offset;
				_offset = value;

				if (lastValue.IsEmpty && _offset.IsEmpty)
					return;

				Helper.LogModel.ClearEvents();
				NotifyPropertyChange(nameof(Offset), PropertyChangeAction.Change, lastValue);
			}
		}

		public LogPath LogPath {get;}

		public string Name
		{
			get
			{
				// An unset name falls back to the path's NameExt, so the display name follows path
				// changes.
				return string.IsNullOrEmpty(_name) ? LogPath.NameExt : _name;
			}
			set
			{
				if (value != null)
				{
					string val = value.Trim();
					// A blank value, or one equal to that fallback, is stored as null, so the name
					// keeps following the path and WriteXml omits it.
					value = val.Length == 0 || val == LogPath.NameExt ? null : val;
				}

				if (value == _name)
					return;

				var currName = _name;
				_name = value;
				NotifyPropertyChange(nameof(Name), PropertyChangeAction.Change, currName);
			}
		}


		public IPAddress Ip {get; set;} = null;

		public DateTime MinDate
		{
			get
			{
				var minDate = DateTime.MaxValue;
				// Only parsed files count. Where runs lazily, so each file is compared against the
				// current minDate. With no parsed file, the MaxValue start becomes MinValue, which
				// matches MaxDate's empty result.
				foreach (var file in Files.Where(file => file.IsParsed && minDate > file.MinDate))
					minDate = file.MinDate;
				return minDate == DateTime.MaxValue ? DateTime.MinValue : minDate;
			}
		}

		public DateTime MaxDate
		{
			get
			{
				var maxDate = DateTime.MinValue;
				foreach (var file in Files.Where(file => file.IsParsed && maxDate < file.MaxDate))
					maxDate = file.MaxDate;
				return maxDate;
			}
		}

		/// <summary>
		/// Same as MinDate, but limited to files that belong to at least one book.
		/// </summary>
		public DateTime MinDateSelected
		{
			get
			{
				var minDate = DateTime.MaxValue;
				foreach (var file in Files.Where(file => file.IsSelected && file.IsParsed && minDate > file.MinDate))
					minDate = file.MinDate;
				return minDate == DateTime.MaxValue ? DateTime.MinValue : minDate;
			}
		}

		public DateTime MaxDateSelected
		{
			get
			{
				var maxDate = DateTime.MinValue;
				foreach (var file in Files.Where(file => file.IsSelected && file.IsParsed && maxDate < file.MaxDate))
					maxDate = file.MaxDate;
				return maxDate;
			}
		}

		internal int AllFilesCount => Files.Count;

		internal int SelectedFilesCount => Files.Count(file => file.FirstBook !=null);

		internal int ParsedEventsCount => Files.Sum(file => (file.Events==null)?0:file.Events.Length);

		internal int SelectedEventsCount => Files.Where(file => file.FirstBook != null).Sum(file => (file.Events == null)?0:file.Events.Length);

		public override void ReadXml(XmlReader reader)
		{
			LogPath.FullPath = reader.GetAttribute(Resources.XmlAttributePath);
			_name = reader.GetAttribute(Resources.XmlAttributeName);

			// Parses straight into the field and bypasses the Offset setter, so loading neither
			// clears events nor notifies. From and To are read only when the value parses;
			// otherwise the whole offset becomes Empty.
			if (TimeSpan.TryParse(reader.GetAttribute(Resources.XmlAttributeOffset), out _offset.Value))
			{
				var format = Settings.Default.FormatDate;
				if (DateTime.TryParseExact(reader.GetAttribute(Resources.XmlAttributeOffsetFrom), format, null, DateTimeStyles.None, out var date))
					_offset.From = date;
				if (DateTime.TryParseExact(reader.GetAttribute(Resources.XmlAttributeOffsetTo), format, null, DateTimeStyles.None, out date))
					_offset.To = date;
			}
			else
				_offset = TimeOffset.Empty;

			Ip = IpAddressConverter.Convert(reader.GetAttribute(Resources.XmlAttributeIp));
			base.ReadXml(reader);
			// Advances the reader one node after the base class has read its data.
			reader.Read();
		}

		public override void WriteXml(XmlWriter writer)
		{
			writer.WriteAttributeString(Resources.XmlAttributePath, LogPath.FullPath);
			if (_name != null)
				writer.WriteAttributeString(Resources.XmlAttributeName, _name);

			var format = Settings.Default.FormatDate;
			// From, To and Value are always written, even for an empty offset.
			writer.WriteAttributeString(Resources.XmlAttributeOffsetFrom, _offset.From.ToString(format));
			writer.WriteAttributeString(Resources.XmlAttributeOffsetTo, _offset.To.ToString(format));
			writer.WriteAttributeString(Resources.XmlAttributeOffset, _offset.Value.ToString());

			if(Ip!=null)
				writer.WriteAttributeString(Resources.XmlAttributeIp, Ip.ToString());
			base.WriteXml(writer);
		}

		public override string ToString()
		{
			return "LogPlc: " + LogPath.FullPath;
		}

		internal void ChangePath(string fullpath)
		{
			if (LogPath.FullPath == fullpath)
				return;

			var plcs = Helper.LogModel.FindPlcByPath(fullpath);
			// Refused when the path already belongs to a different PLC, or to several.
			if (plcs.Count > 1 || plcs.Count == 1 && plcs[0] != this)
				return;

			var currName = Name;
			LogPath.FullPath = fullpath;
			// An unnamed PLC shows the path's NameExt, so its Name can change with the path.
			if (Name != currName)
				NotifyPropertyChange(nameof(Name), PropertyChangeAction.Change, currName);

			RefreshFiles();
		}

		/// <summary>
		/// Disposes the old LogFile objects, then adds an unparsed one for each file in the folder
		/// and all subfolders. AddNew is sent even when no files are found.
		/// </summary>
		internal void RefreshFiles()
		{
			_clearList();
			if (Directory.Exists(LogPath.FullPath))
				foreach (var file in Directory.EnumerateFiles(LogPath.FullPath, "*.*", SearchOption.AllDirectories))
					Files.Add(new LogFile(this, file));

			NotifyPropertyChange(nameof(Files), PropertyChangeAction.AddNew, null);
		}

		public override void Dispose()
		{
			_clearList();
			base.Dispose();
		}

		/// <summary>
		/// Disposing each file clears its events before the list is emptied; an empty list sends no
		/// notification.
		/// </summary>
		private void _clearList()
		{
			if (Files.Count == 0)
				return;

			Files.ForEach(x => x.Dispose());
			Files.Clear();

			NotifyPropertyChange(nameof(Files), PropertyChangeAction.Remove, null);
		}
	}
}
