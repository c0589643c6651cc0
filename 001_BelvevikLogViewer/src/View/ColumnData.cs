/*
 * Shows one value of each log event as a list-view column. The value is rendered through a format
 * string that is tested before it is kept, may be limited to events from chosen sources and books,
 * and is coloured from the file, PLC or book colours. Each setter that affects drawing calls
 * Invalidate so the owning ListView repaints. Text remembers the prefix and suffix around the
 * value type's display name, so UpdateText can rebuild the header after the type changes. ReadXml
 * resolves source names and book paths through Helper.LogModel, so that model must already be
 * loaded.
 */
using Belvevik.LogViewer.Model;
using Belvevik.LogViewer.Model.Event;
using Belvevik.LogViewer.Services;
using Belvevik.LogViewer.Converter;
using Belvevik.LogViewer.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Belvevik.LogViewer.View
{
	public class ColumnData : ColumnHeader, IXmlSerializable, ICloneable
	{
		private const string COMMON_DEFAULT_FORMAT="{0}";

		private string _format = COMMON_DEFAULT_FORMAT;

		private ColumnColorType _foreColorType = ColumnColorType.Book;

		private ColumnColorType _backColorType = ColumnColorType.Book;

		/// <summary>
		/// Null means no source filter: events from every source pass _isSources.
		/// </summary>
		private HashSet<LogPlc> _sources = null;

		private HashSet<LogBook> _books = null;
		/// <summary>
		/// Prefix and suffix are the header text around the type's display name. A null suffix
		/// means the text does not contain that name, and UpdateText then leaves the text alone.
		/// </summary>
		private string? _prefixDefaultName;

		private string? _suffixDefaultName;

		private LogEventValueType _valueType;

		public ColumnData() : this(LogEventValueType.Date)
		{
		}

		internal ColumnData(LogEventValueType valType)
		{
			// ValueType is set before Text, so an empty Text falls back to the display name of
			// this type and clears the prefix and suffix.
			ValueType = valType;
			Text = string.Empty;
			ForeColorType = ColumnColorType.Book;
			BackColorType = ColumnColorType.Book;
		}

		internal HashSet<LogPlc>? Sources
		{
			get => _sources;
			set
			{
				_sources = value;
				Invalidate();
			}
		}

		internal HashSet<LogBook>? Books
		{
			get => _books;
			set
			{
				_books = value;
				Invalidate();
			}
		}

		internal string Format
		{
			get => _format;
			set
			{
				// Picks a default format and a sample value for the value's data type. The sample
				// is used only to test the new format below.
				var (defFormat, defValue) = (LogEventHelper.ValueType(_valueType)) switch
				{
					LogEventValueDataType.DateTime => (Settings.Default.ColumnFormatDate, (object) DateTime.Now),
					LogEventValueDataType.TimeSpan => (Settings.Default.ColumnFormatTime,
						(object) new TimeSpan(1, 2, 3, 4, 567)),
					LogEventValueDataType.Int => (COMMON_DEFAULT_FORMAT, (object) short.MinValue),
					LogEventValueDataType.Priority => (COMMON_DEFAULT_FORMAT, (object) LogPriority.Debug),
					LogEventValueDataType.Bool => (COMMON_DEFAULT_FORMAT, (object) true),
					_ => (COMMON_DEFAULT_FORMAT, (object) "test string"),
				};
				if(string.IsNullOrWhiteSpace(value))
					value = defFormat;
				// test format
				try
				{
					// A format that cannot be applied to the sample falls back to the default. For
					// example, "{1}" has no second argument and throws FormatException.
					string.Format(value, defValue);
				}
				catch(FormatException)
				{
					value = defFormat;
				}
				_format = value;
				Invalidate();
			}
		}

		public new string Text
		{
			get => base.Text;
			set
			{
				var enumConverter = new EnumTypeConverter(typeof(LogEventValueType));
				var defTextName = enumConverter.GetDisplayName(ValueType);
				if(string.IsNullOrWhiteSpace(value))
				{
					value = defTextName;
					_suffixDefaultName = _prefixDefaultName = string.Empty;
				}
                else
                {
                    // The text is split around the first ordinal match of the display name. If
                    // that name were "Time", "Start Time (UTC)" would keep the prefix "Start " and
                    // the suffix " (UTC)".
                    var i = value.IndexOf(defTextName, StringComparison.Ordinal);
                    if (i >= 0)
                    {
                        _prefixDefaultName = value.Substring(0, i);
                        _suffixDefaultName = value.Substring(i + defTextName.Length);
                    }
                    else
                        _suffixDefaultName = _prefixDefaultName = null;
                }
				base.Text = value;
			}
		}

		internal LogEventValueType ValueType
		{
			get => _valueType;
			set
			{
				// The column at display position 0 keeps its value type. An unchanged type also
				// leaves Format and Text as they are.
				if (DisplayIndex == 0 || _valueType == value)
					return;
				// Format is reset to the type default only when the data category changes, for
				// example from DateTime to TimeSpan. Assigning null makes the Format setter choose
				// that default.
				var typeFormatChanged = LogEventHelper.ValueType(_valueType) != LogEventHelper.ValueType(value);
				_valueType = value;
				if(typeFormatChanged)
					Format = null;
				UpdateText();
				Invalidate();
			}
		}
		internal ColumnColorType ForeColorType
		{
			get => _foreColorType;
			set
			{
				_foreColorType = value;
				Invalidate();
			}
		}

		internal ColumnColorType BackColorType
		{
			get => _backColorType;
			set
			{
				_backColorType = value;
				Invalidate();
			}
		}

		public bool Visible
		{
			// Visibility is stored only as the width. Showing a column starts it at 80 and then
			// sizes it to its content.
			get => Width != 0;

			set
			{
				if (!value)
				{
					Width = 0;
					AutoResize(ColumnHeaderAutoResizeStyle.None);
				}
                else
				{
					Width = 80;
					AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
				}
			}
		}

		public object Clone()
		{
			// ValueType is set before Format and Text, so the format is checked against the right
			// type and the text is split with the right display name. Width follows Visible, which
			// sizes a shown column anew. Books and Sources share the same sets as the original.
			return new ColumnData
			{
				ValueType = ValueType,
				Visible = Visible,
				Width = Width,
				Format = Format,
				Text = Text,
				TextAlign = TextAlign,
				DisplayIndex = DisplayIndex,
				ForeColorType = ForeColorType,
				BackColorType = BackColorType,
				Books = Books,
				Sources = Sources
			};
		}

		public XmlSchema? GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			// ValueType is read first so that Text and Format are checked against the new type.
			// Attributes that are missing or cannot be parsed keep the current values.
			if(Enum.TryParse(reader.GetAttribute(Resources.XmlAttributeType), out LogEventValueType valueType))
				ValueType = valueType;

			// A missing name attribute gives null, which Text turns into the type's display name.
			Text = reader.GetAttribute(Resources.XmlAttributeName);

			if(Enum.TryParse(reader.GetAttribute(Resources.XmlAttributeForeColorType), out ColumnColorType foreColorType))
				ForeColorType = foreColorType;

			if(Enum.TryParse(reader.GetAttribute(Resources.XmlAttributeBackColorType), out ColumnColorType backColorType))
				BackColorType = backColorType;


			Format = reader.GetAttribute(Resources.XmlAttributeFormat);

			if(bool.TryParse(reader.GetAttribute(Resources.XmlAttributeVisible), out var visible))
				Visible = visible;

			// Names that the model cannot resolve are dropped. If none resolve, the filter becomes
			// null and the column shows events from all sources.
			Sources = null;
			var value = reader.GetAttribute(Resources.XmlAttributeSources);
			if (!string.IsNullOrEmpty(value))
			{
				Sources = new HashSet<LogPlc>();
				foreach(var plc in value.Split(';').Select(Helper.LogModel.FindPlcByName).Where(plc => plc != null))
					Sources.Add(plc!);
				if(Sources.Count == 0)
					Sources = null;
			}
			Books = null;
			value = reader.GetAttribute(Resources.XmlAttributeBooks);
			if (!string.IsNullOrEmpty(value))
			{
				Books = new HashSet<LogBook>();
				foreach(var book in value.Split(';').Select(Helper.LogModel.RootBook.FindByPath).Where(book => book != null))
					Books.Add(book!);
				if(Books.Count == 0)
					Books = null;
			}
			// Moves the reader past the current node so the enclosing deserializer continues with
			// the next one.
			reader.Read();
		}

		public void WriteXml(XmlWriter writer)
		{
			// Writes the same attributes that ReadXml reads. Sources and Books are left out when
			// null, and ReadXml restores that as null.
			writer.WriteAttributeString(Resources.XmlAttributeType,(ValueType).ToString());
			writer.WriteAttributeString(Resources.XmlAttributeName, Text);
			writer.WriteAttributeString(Resources.XmlAttributeForeColorType,ForeColorType.ToString());
			writer.WriteAttributeString(Resources.XmlAttributeBackColorType,BackColorType.ToString());
			writer.WriteAttributeString(Resources.XmlAttributeFormat,Format);
			writer.WriteAttributeString(Resources.XmlAttributeVisible, Visible.ToString());
			if(Sources != null)
				writer.WriteAttributeString(Resources.XmlAttributeSources, string.Join(";", Sources.Select(source => source.Name)));
			if(Books == null)
				return;
			writer.WriteAttributeString(Resources.XmlAttributeBooks, string.Join(";", Books.Select(book => book.Path)));
		}

		internal void Invalidate()
		{
			ListView?.Invalidate();
		}

		public void UpdateText()
		{
			if (_suffixDefaultName == null)
				return;
			var enumConverter = new EnumTypeConverter(typeof(LogEventValueType));
			base.Text = _prefixDefaultName + enumConverter.GetDisplayName(ValueType) + _suffixDefaultName;
		}

		public static void UpdateText(IEnumerable<ColumnData> columns)
		{
			foreach(var column in columns)
				column.UpdateText();
		}

		private bool _isSources(LogEvent @event)
		{
			// An event passes only when both filters pass. Sources must contain the file's owner,
			// and Books needs at least one book in common with the file's books.
			return (Sources == null || Sources.Contains(@event.File.Owner!)) &&
			       (Books == null || Books.Overlaps(@event.File.Books));
		}


		internal Color ForeColor(LogEvent logEvent, Color defaultColor)
		{
			// For Plc, the file colour is used unless it is empty, then the PLC colour. For Book,
			// the file colour is used, else the first book's colour. Other types, or an empty
			// result, fall back to defaultColor.
			var color = _foreColorType switch {
				ColumnColorType.Plc => logEvent.File.ForeColor.IsEmpty ? logEvent.File.Plc.ForeColor : logEvent.File.ForeColor,
				ColumnColorType.Book => !logEvent.File.ForeColor.IsEmpty ? logEvent.File.ForeColor : logEvent.File.FirstBook?.ForeColor ?? Color.Empty,
				_ => Color.Empty
			};
			if (color == Color.Empty)
				color = defaultColor;
			return color;
		}

		internal Color BackColor(LogEvent logEvent, Color defaultColor)
		{
			var color = _backColorType switch {
				ColumnColorType.Plc => logEvent.File.BackColor.IsEmpty ? logEvent.File.Plc.BackColor : logEvent.File.BackColor,
				ColumnColorType.Book => !logEvent.File.BackColor.IsEmpty ? logEvent.File.BackColor : logEvent.File.FirstBook?.BackColor ?? Color.Empty,
				_ => Color.Empty
			};
			if (color == Color.Empty)
				color = defaultColor;
			return color;
		}

		public string FormatedValue(LogEvent logEvent)
		{
			// Events rejected by the filters give an empty cell. Other events are formatted from
			// the value selected by the column's value type.
			return _isSources(logEvent) ? string.Format(_format, logEvent[_valueType]) : string.Empty;
		}
		public override string ToString()
		{
			return Text;
		}
	}
}
