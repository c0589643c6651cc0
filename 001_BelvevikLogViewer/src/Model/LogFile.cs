/*
 * Represents one file in a PLC folder and turns it into an array of log events. Parse first calls
 * _readFile, which checks the first 256 bytes once and sets the state flags; only files flagged
 * Log are parsed. Safety files go whole to LogSafety. Text files are read line by line in code
 * page 1251 and matched against the configured event pattern, and lines without a date take the
 * last date seen. The file also keeps its min/max event dates and the LogBook objects that select
 * it, and it raises change notifications when books are added or removed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Belvevik.LogViewer.Model.Base;
using Belvevik.LogViewer.Model.Event;
using Belvevik.LogViewer.Model.Event.Safety;
using Belvevik.LogViewer.Properties;
using Belvevik.LogViewer.Services;
using Settings = Belvevik.LogViewer.Properties.Settings;

namespace Belvevik.LogViewer.Model
{
	public class LogFile : LogColorEntity
	{
		#region fields

		/// <summary>
		/// Bits kept in _stateFile. Read is only ever set, while Parsed is cleared by ClearEvents
		/// and MarkAsUnparced.
		/// </summary>
		[Flags]
		private enum FileStates : uint
		{
			Read = 1 << 0,
			Log = 1 << 1,
			Safety = 1 << 2,
			ComplexMessage = 1 << 3,
			Parsed = 1 << 4
		}

		/// <summary>
		/// Set only by a text parse that yields events; ClearEvents resets both to
		/// DateTime.MinValue.
		/// </summary>
		public DateTime MinDate, MaxDate;

		#endregion

		public LogFile(LogEntity plc, string path) : base(plc)
		{
			FilePath = new LogPath(path);
		}

		public LogPlc Plc
		{
			get { return (LogPlc) Owner; }
		}

		public string SubPath
		{
			// Path relative to the owning PLC folder; Owner must be a LogPlc or the cast throws.
			get { return FilePath.SubPath(((LogPlc) Owner).LogPath.FullPath); }
		}

		public LogBook FirstBook => Books.Count > 0 ? Books[0] : null;

		public bool IsSelected => Books.Count > 0;

		public bool IsRead => (_stateFile & FileStates.Read) != 0;

		public bool IsLog => (_stateFile & FileStates.Log) != 0;

		public bool IsSafety => (_stateFile & FileStates.Safety) != 0;

		public bool IsComplexMessage => (_stateFile & FileStates.ComplexMessage) != 0;

		public bool IsParsed => (_stateFile & FileStates.Parsed) != 0;

		public void MarkAsUnparced()
		{
			_stateFile &= ~FileStates.Parsed;
		}


		internal void CopyBooks(HashSet<LogBook> books)
		{
			foreach (LogBook logBook in Books)
				books.Add(logBook);
		}

		internal readonly LogPath FilePath;

		internal Event.LogEvent[] Events;

		private FileStates _stateFile;

		internal readonly List<LogBook> Books = new List<LogBook>();

		public Event.Safety.LogSafety SafetyLog {get; private set;}

		public override void Dispose()
		{
			ClearEvents();
			base.Dispose();
		}

		public void AddBook(LogBook book)
		{
			if (!Books.Contains(book))
			{
				Books.Add(book);
				// A book is added at most once, and Capacity is trimmed to Count after each change
				// so the list holds no spare slots.
				Books.Capacity = Books.Count;
				NotifyPropertyChange(nameof(Books), PropertyChangeAction.AddNew, book);
			}
		}

		public bool RemoveBook(LogBook book)
		{
			if (!Books.Remove(book))
				return false;
			Books.Capacity = Books.Count;
			NotifyPropertyChange(nameof(Books), PropertyChangeAction.Remove, book);
			return true;
		}

		public void RemoveBooks()
		{
			if (Books.Count <= 0)
				return;
			Books.Clear();
			Books.Capacity = 0;
			NotifyPropertyChange(nameof(Books), PropertyChangeAction.Remove, null);
		}

		public override string ToString()
		{
			return "LogFile: " + FilePath.FullPath;
		}

		/// <summary>
		/// Read is set before the file is opened, so a file's content is checked once even if it is
		/// rejected. A missing file leaves Read unset and is checked again on the next call.
		/// </summary>
		private void _readFile()
		{
			if (IsRead || !File.Exists(FilePath.FullPath))
				return;
			_stateFile |= FileStates.Read;
			
			using (var file = File.OpenRead(FilePath.FullPath))
			{
				var header = new byte[256];
				var read = file.Read(header, 0, header.Length);
				// Shrinks the buffer to the bytes actually read, so unused zero bytes in a short
				// file don't trip the control-character check.
				Array.Resize(ref header, read);
				
				if (LogSafety.IsSafetyLog(header))
				{
					_stateFile |= FileStates.Safety;
				}
				else if (header.Any(x => x < 0x9 || x > 0xD && x < 0x20))
				{
					// Reached when a header byte is a control character other than 0x09–0x0D. Log
					// stays unset, so Parse skips the file.
					MessageBox.Show(Resources.ReadingLogError, Resources.CanNotReadLog, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}

				_stateFile |= FileStates.Log;
				// The file name is looked up in TextPatternLogs, split on spaces, tabs, line
				// breaks, commas and semicolons; a hit makes Parse apply TextPattern to messages.
				if (Array.IndexOf(Settings.Default.TextPatternLogs.Split(new[] {' ', '\t', '\r', '\n', ',', ';'}, StringSplitOptions.RemoveEmptyEntries), FilePath.Name) >= 0)
					_stateFile |= FileStates.ComplexMessage;
			}
		}

		public void Parse()
		{
			_readFile();
			if (!IsLog)
				return;

			ClearEvents();

			if (Helper.ProgressCanceled)
				return;

			if (IsSafety)
			{
				var content = File.ReadAllBytes(FilePath.FullPath);
				// An existing LogSafety is kept, so on later parses the newly read bytes only feed
				// the progress count.
				SafetyLog = SafetyLog ?? new LogSafety(this, content);

				Events = SafetyLog.GetEvents();

				if (Events != null)
					_stateFile |= FileStates.Parsed;

				Helper.ProgressIncValue(content.Length);

				return;
			}

			var fileTime = File.GetLastWriteTime(FilePath.FullPath);

			var minTime = DateTime.MaxValue;
			var maxTime = DateTime.MinValue;
			var firstDatetime = DateTime.MinValue;

			var offset = Plc.Offset;
			var datetimeFound = false;
			var strings = 0;
			var read = 0;
			var events = new List<Event.LogEvent>();
			// dateNone holds the offset-adjusted ticks of the latest date seen; it becomes each
			// event's Index and changes only when a new maximum date appears.
			var dateNone = maxTime;
			var eventPattern = new Regex(Settings.Default.EventPattern);
			var textPattern = IsComplexMessage ? new Regex(Settings.Default.TextPattern) : null;

			using (var file = new StreamReader(File.OpenRead(FilePath.FullPath), Encoding.GetEncoding(1251)))
			{
				#region events_parse

				// формат милисекунд
				var cultureInfo = CultureInfo.GetCultureInfo("EN");

				while (!file.EndOfStream)
				{
					var line = file.ReadLine()?.TrimStart();
					read += Helper.ProgressIncValue((int) file.BaseStream.Position - read);
					++strings;

					// пустая строка
					if (string.IsNullOrEmpty(line))
						continue;

					// строка события
					var eventMatch = eventPattern.Match(line);
					if (!eventMatch.Success)
						continue;

					Group group;

					#region parse_date_event
					if (eventMatch.Groups["DT"].Success)
					{
						// определение даты события
						var dateTime = new DateTime(
							int.Parse(eventMatch.Groups["YY"].Value),
							int.Parse(eventMatch.Groups["MM"].Value),
							int.Parse(eventMatch.Groups["DD"].Value),
							int.Parse(eventMatch.Groups["HH"].Value),
							int.Parse(eventMatch.Groups["MN"].Value),
							int.Parse(eventMatch.Groups["SC"].Value));

						group = eventMatch.Groups["FF"];
						double result;

						if (group.Success && double.TryParse(group.Value, NumberStyles.AllowTrailingWhite | NumberStyles.AllowDecimalPoint, cultureInfo, out result))
						{
							// FF is read as seconds. For example, "0.1234567" gives about 12345670
							// tenths of a tick (possibly 12345669.99 from floating point); adding
							// 5 and dividing by 10 gives 1234567 ticks.
							long ticks = (long) (result * 1e7 * 10) + 5;
							ticks /= 10;
							dateTime = dateTime.AddTicks(ticks);
						}
						else if (datetimeFound)
						{
							// Для времени без долей секунды оставляем треки из даты файла
							var timeFileSeconds = fileTime.Ticks;
							var timeSeconds = dateTime.Ticks / TimeSpan.TicksPerSecond;
							// With no fraction on the line, the previous time is reused when it
							// has a sub-second part and falls in the same whole second. For
							// example, a prior 10:00:05.300 and a line at 10:00:05 both get
							// 10:00:05.300.
							if (timeFileSeconds % TimeSpan.TicksPerSecond > 0 && timeFileSeconds / TimeSpan.TicksPerSecond == timeSeconds)
								dateTime = fileTime;
						}

						if (!datetimeFound)
						{
							// Запоминаем время первого события
							// The first dated event seeds the min/max range. Events added before
							// it get this date, and their Index is set to its offset-adjusted
							// ticks.
							minTime = maxTime = firstDatetime = dateTime;

							// преобразовать к UTC события найденные до начала файла
							dateNone = offset.UpdateDate(minTime);
							foreach (var item in events)
							{
								item.DateMessage = dateTime;
								item.Index = dateNone.Ticks;
							}

							datetimeFound = true;
						}

						// запоминаем время предыдущего события
						else
							firstDatetime = fileTime;

						// firstDatetime now holds the previous line's time, so an event dated
						// earlier than its predecessor is flagged in the Create call below.
						fileTime = dateTime;
					}
					#endregion

					// определение события имеющее еще и сообщение
					group = eventMatch.Groups["TX"];
					// A dated line with no TX text adds no event, but its date has already moved
					// fileTime forward.
					if (!group.Success || group.Length <= 0)
						continue;

					// Обновление текущих дат файла
					if (maxTime < fileTime)
					{
						maxTime = fileTime;
						dateNone = offset.UpdateDate(maxTime);
					}

					if (minTime > fileTime)
						minTime = fileTime;

					// добавление события
					events.Add(LogEventHelper.Create(textPattern, dateNone.Ticks, fileTime, this, group.Value, strings, firstDatetime > fileTime, eventMatch.Groups["PR"].Value.ToPriority()));
				}

				if (events.Count > 0)
				{
					Events = events.ToArray();
					_stateFile |= FileStates.Parsed;

					// проверка на достоверность даты файла лога
					if (maxTime != DateTime.MinValue)
					{
						MaxDate = maxTime;
						MinDate = minTime;
					}
				}

				Helper.ProgressIncValue((int) file.BaseStream.Length - read);

				#endregion
			}
		}

		/// <summary>
		/// Recomputes each Index from DateMessage and the current offset, using the running maximum
		/// date as Parse does; an event not later than an earlier one keeps the previous Index.
		/// </summary>
		public void UpdateEventsKeyDate()
		{
			if (Events == null)
				return;

			var offset = Plc.Offset;
			DateTime lastDate = DateTime.MinValue;
			long lastSec = 0;

			foreach (var item in Events)
			{
				if (lastDate < item.DateMessage)
				{
					lastDate = item.DateMessage;
					lastSec = offset.UpdateDate(lastDate).Ticks;
				}

				item.Index = lastSec;
			}
		}

		/// <summary>
		/// Keeps the Read, Log and Safety flags and SafetyLog, so a later Parse skips the header
		/// check.
		/// </summary>
		internal void ClearEvents()
		{
			_stateFile &= ~FileStates.Parsed;

			Events = null;
			MaxDate = MinDate = DateTime.MinValue;
		}
	}
}
