/*
 * Groups the event, PLC, file and book arrays of one log set: Initialize fills all four and swaps
 * any null for an empty array, while Clear sets all four back to null.
 */
using System;

using Belvevik.LogViewer.Model.Event;

namespace Belvevik.LogViewer.Model {
	public class LogEventsDescription {
		public LogEvent[] Events;

		public LogPlc[] Plcs;

		public LogFile[] Files;

		public LogBook[] Books;

		/// <summary>
		/// Empty is true only before the first Initialize or after Clear; an initialized set with
		/// zero events is neither Empty nor Exists.
		/// </summary>
		public bool Empty { get { return Events == null; } }

		public bool Exists { get { return (Events?.Length ?? 0) > 0; } }

		public void Initialize (LogEvent[] events = null, LogPlc[] plcs = null, LogFile[] files = null, LogBook[] books = null) {
			Events = events ?? Array.Empty <LogEvent>();
			Plcs = plcs ?? Array.Empty <LogPlc>();
			Files = files ?? Array.Empty <LogFile>();
			Books = books ?? Array.Empty <LogBook>();
		}

		public void Initialize (LogEventsDescription description) {
			Initialize (description.Events, description.Plcs, description.Files, description.Books);
		}

		public void Clear () {
			Events = null;
			Plcs = null;
			Files = null;
			Books = null;
		}
	}
}
