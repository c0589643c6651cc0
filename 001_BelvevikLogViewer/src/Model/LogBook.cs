/*
 * Models a tree of named books that sort log files by a regular-expression mask and roll dates and
 * counts up through their descendants. A file given to SelectFile passes down the tree: each book
 * whose mask matches first offers it to its children and keeps it only if none takes it. The date
 * and count properties recurse over child books. ReadXml and WriteXml persist the name, mask and
 * child books. The static counter numbers every book for its default name, and RemoveBook
 * renumbers siblings to keep it in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Belvevik.LogViewer.Model.Base;
using Belvevik.LogViewer.Properties;

namespace Belvevik.LogViewer.Model
{
	public class LogBook : LogColorEntity
	{
		private static readonly string EmptyMask = string.Empty;

		/// <summary>
		/// Counts books created in the process; each constructor takes the next value as its id.
		/// </summary>
		private static int _logBooksCount;

		internal readonly List<LogBook> Books;
		public const string PropertyBooks = nameof(Books);
		internal readonly List<LogFile> Files;

		private int _id;

		private string _name;

		private string _mask;

		public LogBook(LogEntity owner) : base(owner)
		{
			// The id feeds the default name, so a new unnamed book shows the book label and a
			// number such as 3.
			_id = _logBooksCount++;
			Books = new List<LogBook>();
			Files = new List<LogFile>();
			_mask = EmptyMask;
		}

		#region Свойства

		/// <summary>
		/// Walks up through LogBook owners, prepending each name and a backslash. For example, the
		/// root named Books with child A and grandchild B gives Books\A\B.
		/// </summary>
		public string Path
		{
			get
			{
				var result = new StringBuilder();
				var book = Owner as LogBook;
				while (book != null)
				{
					result.Insert(0, '\\');
					result.Insert(0, book.Name);
					book = book.Owner as LogBook;
				}

				result.Append(Name);

				return result.ToString();
			}
		}

		public string Name
		{
			get
			{
				// An unnamed root whose owner is the LogModel shows the plural label; any other
				// unnamed book shows the label with its id.
				return string.IsNullOrWhiteSpace(_name)
					? (!(Owner is LogModel)
							? string.Format("{0} {1}", Resources.LP_Book, _id)
							: Resources.LP_Books)
					: _name;
			}
			set
			{
				if (string.IsNullOrWhiteSpace(value))
				{
					value = null;
				}

				if (_name == value)
				{
					return;
				}

				string old = _name;
				_name = value;
				NotifyPropertyChange(nameof(Name), PropertyChangeAction.Change, old);
			}
		}

		public string FileMask
		{
			get
			{ return _mask; }
			set
			{
				// Null, blank and padded masks are normalised by trimming, so an empty mask always
				// equals EmptyMask.
				if (value == null || (value = value.Trim()).Length == 0)
					value = EmptyMask;
				if (_mask == value)
					return;
				string old = _mask;
				_mask = value;
				NotifyPropertyChange(nameof(FileMask), PropertyChangeAction.Change, old);
			}
		}
		private bool IsEmptyMask
		{
			get
			{ return _mask == EmptyMask; }
		}
		internal bool ExistsFiles
		{
			get
			{
				return Files.Count > 0 || Books.Any(x => x.ExistsFiles);
			}
		}
		public DateTime MinDate
		{
			get
			{
				// Starts at MaxValue so any parsed file lowers it; a child returning MinValue has
				// nothing parsed and is skipped, and an empty subtree also yields MinValue.
				var result = DateTime.MaxValue;
				foreach (var file in Files.Where(file => file.IsParsed && result > file.MinDate))
				{
					result = file.MinDate;
				}

				foreach (var bookdate in Books.Select(book => book.MinDate).Where(bookdate => bookdate != DateTime.MinValue && result > bookdate))
				{
					result = bookdate;
				}

				return result == DateTime.MaxValue ? DateTime.MinValue : result;
			}
		}
		public DateTime MaxDate
		{
			get
			{
				// Starting at MinValue means a book with no parsed files anywhere below it returns
				// MinValue.
				var result = DateTime.MinValue;
				foreach (var file in Files.Where(file => file.IsParsed && result < file.MaxDate))
				{
					result = file.MaxDate;
				}

				foreach (var bookdate in Books.Select(book => book.MaxDate).Where(bookdate => result < bookdate))
				{
					result = bookdate;
				}

				return result;
			}
		}

		public DateTime MinDateSelected
		{
			get
			{
				var result = DateTime.MaxValue;
				foreach (var file in Files.Where(file => file.IsSelected && file.IsParsed && result > file.MinDate))
				{
					result = file.MinDate;
				}

				foreach (var bookdate in Books.Select(book => book.MinDateSelected).Where(bookdate => bookdate != DateTime.MinValue && result > bookdate))
				{
					result = bookdate;
				}

				return result == DateTime.MaxValue ? DateTime.MinValue : result;
			}
		}
		public DateTime MaxDateSelected
		{
			get
			{
				var result = DateTime.MinValue;
				foreach (var file in Files.Where(file => file.IsSelected && file.IsParsed && result < file.MaxDate))
				{
					result = file.MaxDate;
				}

				foreach (var bookdate in Books.Select(book => book.MaxDateSelected).Where(bookdate => result < bookdate))
				{
					result = bookdate;
				}

				return result;
			}
		}
		internal int AllFiles
		{
			get
			{ return Files.Count + Books.Sum(book => book.AllFiles); }
		}
		internal int SelectedFiles
		{
			// Only files whose FirstBook is set are counted here and in SelectedEvents.
			get
			{ return Files.Count(file => file.FirstBook != null) + Books.Sum(book => book.SelectedFiles); }
		}
		internal int ParsedEvents
		{
			// Files whose Events is null count as zero events.
			get
			{ return Files.Sum(file => file.Events?.Length ?? 0) + Books.Sum(book => book.ParsedEvents); }
		}
		internal int SelectedEvents
		{
			get
			{ return Files.Where(file => file.FirstBook != null).Sum(file => file.Events?.Length ?? 0) + Books.Sum(book => book.SelectedEvents); }
		}
		#endregion

		public override void ReadXml(XmlReader reader)
		{
			string val = reader.GetAttribute(Resources.XmlAttributeName);
			if (string.IsNullOrWhiteSpace(val))
				val = null;
			Name = val;
			FileMask = reader.GetAttribute(Resources.XmlAttributeMask);
			base.ReadXml(reader);
			// Existing child books are disposed before the children in the XML are read, so
			// reading replaces the subtree rather than merging into it.
			_clearList(PropertyBooks, Books);
			Books.ReadXml(reader, () => new LogBook(this));
		}
		public override void WriteXml(XmlWriter writer)
		{
			writer.WriteAttributeString(Resources.XmlAttributeName, _name);
			writer.WriteAttributeString(Resources.XmlAttributeMask, _mask);
			base.WriteXml(writer);

			Books.WriteXml(writer);
		}
		public override string ToString()
		{
			return "LogBook: " + Path;
		}

		public bool SelectFile(LogFile lf, bool check)
		{
			bool result = false;

			if (check)
				result = _addFile(lf);
			else
				RemoveFile(lf);

			return result;
		}
		private bool _addFile(LogFile logFile)
		{
			// A file already read and found not to be a log is rejected outright.
			if (logFile.IsRead && !logFile.IsLog)
				return false;
			bool result = false;

			if (_matchFile(logFile.FilePath.FullPath))
			{
				// The non-short-circuit | runs the call before combining, so every child book gets
				// the file even after one has accepted it.
				result = Books.Aggregate(false, (current, book) => book._addFile(logFile) | current);
				if (!result)
				{
					// The file stays here when no child took it and this book is a leaf, has its
					// own mask, or is the root under the LogModel.
					if (Books.Count == 0 || !IsEmptyMask || Owner is LogModel)
					{
						result = true;
						var index = Files.IndexOf(logFile);
						if (index < 0)
						{
							// IndexOf returns -1 for a missing file, so ~index is 0 and the file
							// is inserted at the front.
							Files.Insert(~index, logFile);
							NotifyPropertyChange(nameof(Files), PropertyChangeAction.AddNew, logFile);
						}
					}
				}
			}

			if (result)
				return true;

			// Reached when the mask failed or the book declined the file, so any earlier copy of
			// it is dropped here.
			int fileindex = Files.IndexOf(logFile);
			if (fileindex < 0)
				return false;

			Files.RemoveAt(fileindex);
			NotifyPropertyChange(nameof(Files), PropertyChangeAction.Remove, logFile);

			return false;
		}
		internal void RemoveFile(LogFile logFile)
		{
			int index = Files.IndexOf(logFile);
			if (index >= 0)
			{
				// The LogModel is told before the file leaves the list, and its events are cleared
				// only after the removal notice.
				Helper.LogModel.RemoveParsedFile(null, logFile);
				Files.RemoveAt(index);
				NotifyPropertyChange(nameof(Files), PropertyChangeAction.Remove, logFile);
				logFile.ClearEvents();

				return;
			}

			// Children are searched only when this book did not hold the file, so the first holder
			// found on the way down is the only one changed.
			Books.ForEach(book =>
						{
							book.RemoveFile(logFile);
						});
		}

		private bool _matchFile(string fullPath)
		{
			// An empty mask matches every path; Regex.IsMatch succeeds on a match anywhere in the
			// path, not only on the whole path.
			return string.IsNullOrEmpty(_mask) || Regex.IsMatch(fullPath, _mask);
		}
		/// <summary>
		/// A negative index appends. A source book supplies its name, mask and colours, but not its
		/// child books or files.
		/// </summary>
		public void AddBook(int index = -1, LogBook src = null)
		{
			var book = new LogBook(this);
			if (src != null)
			{
				book.Name = src.Name;
				book.FileMask = src.FileMask;

				book.ForeColor = src.ForeColor;
				book.BackColor = src.BackColor;
			}

			if (index < 0)
			{
				index = Books.Count;
			}

			Books.Insert(index, book);

			NotifyPropertyChange(PropertyBooks, PropertyChangeAction.AddNew, book);
		}
		public void RemoveBook(LogBook removeBook)
		{
			var index = Books.IndexOf(removeBook);
			if (index < 0)
			{
				return;
			}

			removeBook.Dispose();
			Books.RemoveAt(index);
			// Siblings created later move their ids down by one and the global counter drops, so
			// default names stay numbered in step.
			Books
				.Where(x => x._id > removeBook._id)
				.ToList()
				.ForEach(book => book._id--);
			_logBooksCount--;
		}

		public override void Dispose()
		{
			_clearList(PropertyBooks, Books);

			// Each file is unlinked from this book before the list is emptied.
			foreach (var file in Files)
			{
				file.RemoveBook(this);
			}
			Files.Clear();

			NotifyPropertyChange(nameof(Files), PropertyChangeAction.Remove, null);

			_clearList(PropertyBooks, Books);

			base.Dispose();
		}
		private void _clearList<T>(string propname, ICollection<T> list)
			  where T : LogDisposable
		{
			if (list.Count == 0)
			{
				return;
			}

			// All is used only to visit each item; the lambda returns true so that every element
			// is disposed.
			list.All(x =>
					{
						x.Dispose();
						return true;
					});
			list.Clear();
			NotifyPropertyChange(propname, PropertyChangeAction.Remove, null);
		}

		internal LogBook FindByPath(string path)
		{
			if (Path == path)
				return this;
			// The prefix test prunes the search, so only subtrees whose path starts this book's
			// path are visited.
			if (path.StartsWith(Path))
				return Books
					.Select(book => book.FindByPath(path))
					.FirstOrDefault(found => found != null);
			return null;
		}

		/// <summary>
		/// Returns true when this book is an ancestor of the given one, found by walking up its
		/// LogBook owners.
		/// </summary>
		private bool _containsBook(LogEntity book)
		{
			var parent = book.Owner as LogBook;
			return parent != null && (parent == this || _containsBook(parent));
		}

		internal void MoveBook(LogBook book, int index)
		{
			// Refuses to move a book into itself or into one of its own descendants, which would
			// cut that subtree off from the tree.
			if (book == this || book._containsBook(this))
				return;
			((LogBook)book.Owner).Books.Remove(book);
			// The index applies after the book leaves its old owner, so within the same parent the
			// positions after it shift down by one.
			Books.Insert(index, book);
			book.Owner = this;
		}
	}
}
