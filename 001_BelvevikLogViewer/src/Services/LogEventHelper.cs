/*
 * Comparers, a factory and array merges for log events. Each Cmp method compares one event field
 * with a key value and returns a negative, zero or positive result, so it can drive searches over
 * event lists. MergeEvt and UnionEvt join two arrays sorted by Index into a caller-supplied output
 * array. They copy whole runs, and binary searches find where each run ends.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

using Belvevik.LogViewer.Model;
using Belvevik.LogViewer.Model.Event;
using Belvevik.LogViewer.Model.Event.Safety;

namespace Belvevik.LogViewer.Services {
	public static class LogEventHelper {
		public static int CmpIndex (LogEvent @event, int value) {
			return (int) (@event.Index - value);
		}

		public static int CmpDate (LogEvent @event, DateTime value) {
			// The event's date is first shifted by the offset of the PLC that owns its file, so
			// searches run on corrected times; CmpOriginalDate uses the raw date.
			return DateTime.Compare (((LogPlc) @event.File.Owner).Offset.UpdateDate (@event.DateMessage), value);
		}

		public static int CmpOriginalDate (LogEvent @event, DateTime value) {
			return DateTime.Compare (@event.DateMessage, value);
		}

		public static int CmpRefTime (LogEvent @event, TimeSpan value) {
			return TimeSpan.Compare (@event.RefTime, value);
		}

		public static int CmpText (LogEvent @event, string value) {
			return CultureInfo.CurrentCulture.CompareInfo.Compare (@event.Text, value, CompareOptions.IgnoreCase);
		}

		public static int CmpTask (LogEvent @event, string value) {
			return CultureInfo.CurrentCulture.CompareInfo.Compare (@event.Task, value, CompareOptions.IgnoreCase);
		}

		public static int CmpTpsState (LogEvent @event, int value) {
			// Events that are not safety events compare as equal to any value.
			return @event is LogSafetyEvent safetyEvent ? (int) safetyEvent.TpsState - value : 0;
		}

		public static int CmpErr (LogEvent @event, int value) {
			return @event.Error - value;
		}

		public static int CmpPriority (LogEvent @event, LogPriority value) {
			return (int) @event.Priority - (int) value;
		}

		public static int CmpViolationOrder (LogEvent @event, bool value) {
			// false orders before true.
			return (@event.ViolationOrder ? 1 : 0) - (value ? 1 : 0);
		}

		public static int CmpFileRow (LogEvent @event, int value) {
			return @event.Position - value;
		}

		public static int CmpLogName (LogEvent @event, string value) {
			return CultureInfo.CurrentCulture.CompareInfo.Compare (@event.File.FilePath.Name, value, CompareOptions.IgnoreCase);
		}

		public static int CmpPlcName (LogEvent @event, string value) {
			return CultureInfo.CurrentCulture.CompareInfo.Compare (@event.File.Plc.Name, value, CompareOptions.IgnoreCase);
		}

		public static int CmpBookName (LogEvent @event, string value) {
			return CultureInfo.CurrentCulture.CompareInfo.Compare (@event.File.FirstBook.Path, value, CompareOptions.IgnoreCase);
		}

		public static LogEvent Create (Regex stdRegex, long index, DateTime date, LogFile file, string text, int filePosition, bool violationOrder = false,
		                               LogPriority pri = LogPriority.Information) {
			// When LogStdEvent.Create returns null, a plain LogEvent is built from the same
			// arguments.
			return LogStdEvent.Create (stdRegex, index, date, file, text, filePosition, violationOrder, pri) ?? new LogEvent (index, date, file, text, filePosition, violationOrder, pri);
		}

		public static LogEventValueDataType ValueType (this LogEventValueType type) {
			switch (type) {
			case LogEventValueType.Date:
			case LogEventValueType.OriginalDate: return LogEventValueDataType.DateTime;
			case LogEventValueType.RefTime: return LogEventValueDataType.TimeSpan;
			case LogEventValueType.Index:
			case LogEventValueType.Error:
			case LogEventValueType.TpsState:
			case LogEventValueType.FilePos: return LogEventValueDataType.Int;
			case LogEventValueType.Priority: return LogEventValueDataType.Priority;
			case LogEventValueType.ViolationOrder: return LogEventValueDataType.Bool;
			// Text, task and the log, PLC and book names fall through to String.
			default: return LogEventValueDataType.String;
			}
		}

		/// <summary>
		/// Neither comparer ever returns 0, so Array.BinarySearch never reports a match and its
		/// complement is always an insertion point. RightEventCompare ends a run before an equal
		/// Index, and LeftEventCompare ends it after equal indexes.
		/// </summary>
		private static readonly Comparer<LogEvent> RightEventCompare = Comparer<LogEvent>.Create ((x, y) => x.Index < y.Index ? -1 : 1);

		private static readonly Comparer<LogEvent> LeftEventCompare = Comparer<LogEvent>.Create ((x, y) => x.Index <= y.Index ? -1 : 1);

		/// <summary>
		/// Writes the first leftCount items of leftEvents and all of rightEvents into outputEvents
		/// in ascending Index order, so the output must hold leftCount plus rightEvents.Length
		/// items. On equal indexes the left event comes first. Example: left 1,3,5 and right 2,3,6
		/// copy runs [1],[2],[3],[3],[5],[6].
		/// </summary>
		internal static void MergeEvt (LogEvent[] outputEvents, LogEvent[] leftEvents, int leftCount, LogEvent[] rightEvents) {
			int rightCount = rightEvents.Length;

			// One side is empty, or left ends no later than right starts, so plain concatenation
			// is already ordered.
			if (leftCount == 0 || rightCount == 0 || leftEvents[leftCount - 1].Index <= rightEvents[0].Index) {
				Array.Copy (leftEvents, outputEvents, leftCount);
				rightEvents.CopyTo (outputEvents, leftCount);
				return;
			}

			if (leftEvents[0].Index > rightEvents[rightCount - 1].Index) {
				rightEvents.CopyTo (outputEvents, 0);
				Array.Copy (leftEvents, 0, outputEvents, rightCount, leftCount);
				return;
			}

			int leftIndex = 0,
			    rightIndex = 0,
			    outputIndex = 0;
			while (true) {
				if (rightIndex == rightCount) {
					if (leftIndex < leftCount)
						Array.Copy (leftEvents, leftIndex, outputEvents, outputIndex, leftCount - leftIndex);

					return;
				}

				int endIndex;
				// On the first pass, when right starts lower, the left run would be empty, so the
				// search is skipped.
				if (outputIndex != 0 || leftEvents[0].Index <= rightEvents[0].Index) {
					// Copies the left run with Index at most the current right event's Index.
					endIndex = ~Array.BinarySearch (leftEvents, leftIndex, leftCount - leftIndex, rightEvents[rightIndex], LeftEventCompare);
					Array.Copy (leftEvents, leftIndex, outputEvents, outputIndex, endIndex - leftIndex);
					outputIndex += endIndex - leftIndex;
					leftIndex = endIndex;
				}

				if (leftIndex == leftCount) {
					if (rightIndex < rightCount)
						Array.Copy (rightEvents, rightIndex, outputEvents, outputIndex, rightCount - rightIndex);

					return;
				}

				// Copies the right run with Index strictly below the current left event, which
				// keeps ties on the left side.
				endIndex = ~Array.BinarySearch (rightEvents, rightIndex, rightCount - rightIndex, leftEvents[leftIndex], RightEventCompare);
				Array.Copy (rightEvents, rightIndex, outputEvents, outputIndex, endIndex - rightIndex);
				outputIndex += endIndex - rightIndex;
				rightIndex = endIndex;
			}
		}

		/// <summary>
		/// Like MergeEvt, but an Index present in both arrays is written once, and the number of
		/// events written is returned. Example: first 1,3 and second 3,4 copy 1,3, skip the second
		/// 3, then append 4, and the method returns 3.
		/// </summary>
		internal static int UnionEvt (LogEvent[] outputEvents, LogEvent[] firstEvents, int firstCount, LogEvent[] secondEvents) {
			int secondCount = secondEvents.Length;
			// The check is strict here, so an Index shared at the boundary goes through the loop,
			// where duplicates are removed.
			if (firstCount == 0 || secondCount == 0 || firstEvents[firstCount - 1].Index < secondEvents[0].Index) {
				Array.Copy (firstEvents, outputEvents, firstCount);
				secondEvents.CopyTo (outputEvents, firstCount);
				return firstCount + secondCount;
			}

			if (firstEvents[0].Index > secondEvents[secondCount - 1].Index) {
				secondEvents.CopyTo (outputEvents, 0);
				Array.Copy (firstEvents, 0, outputEvents, secondCount, firstCount);
				return firstCount + secondCount;
			}

			int firstIndex = 0,
			    secondIndex = 0,
			    outputIndex = 0;
			while (true) {
				if (secondIndex == secondCount) {
					if (firstIndex >= firstCount)
						return outputIndex;

					Array.Copy (firstEvents, firstIndex, outputEvents, outputIndex, firstCount - firstIndex);
					outputIndex += firstCount - firstIndex;
					return outputIndex;
				}

				int endIndex;
				if (outputIndex != 0 || firstEvents[0].Index <= secondEvents[0].Index) {
					endIndex = ~Array.BinarySearch (firstEvents, firstIndex, firstCount - firstIndex, secondEvents[secondIndex], LeftEventCompare);
					Array.Copy (firstEvents, firstIndex, outputEvents, outputIndex, endIndex - firstIndex);
					outputIndex += endIndex - firstIndex;
					firstIndex = endIndex;
					// The last copied event has the same Index as the pending second event, so
					// that duplicate is passed over.
					if (outputEvents[outputIndex - 1].Index == secondEvents[secondIndex].Index)
						secondIndex++;
				}

				if (firstIndex == firstCount) {
					if (secondIndex >= secondCount)
						return outputIndex;

					Array.Copy (secondEvents, secondIndex, outputEvents, outputIndex, secondCount - secondIndex);
					outputIndex += secondCount - secondIndex;
					return outputIndex;
				}

				// This search also uses LeftEventCompare, so second events equal to the current
				// first event are copied and the first one is skipped below.
				endIndex = ~Array.BinarySearch (secondEvents, secondIndex, secondCount - secondIndex, firstEvents[firstIndex], LeftEventCompare);
				Array.Copy (secondEvents, secondIndex, outputEvents, outputIndex, endIndex - secondIndex);
				outputIndex += endIndex - secondIndex;
				secondIndex = endIndex;
				if (outputEvents[outputIndex - 1].Index == firstEvents[firstIndex].Index)
					firstIndex++;
			}
		}
	}
}
