/*
 * Defines the log event record and a variant parsed by a regular expression. LogEvent keeps the
 * file, text and position, packs priority and flags into one state value, and computes display
 * dates through the owning PLC's offset and the model's base point. LogStdEvent.Create matches a
 * line against a regex with named groups and builds an event carrying task, error and state. Both
 * classes expose their fields through an indexer keyed by value type, and the derived indexer
 * falls back to the base one.
 */
using Belvevik.LogViewer.Model.Base;
using Belvevik.LogViewer.Properties;
using Belvevik.LogViewer.Services;
using System;
using System.Text.RegularExpressions;

namespace Belvevik.LogViewer.Model.Event
{
   public class LogStdEvent : LogEvent
   {
      /// <summary>
      /// The constructor is private, so these events are built only through Create, which returns
      /// null when the line does not match.
      /// </summary>
      private LogStdEvent( long index, DateTime date, LogFile file, string text, int filePosition,
                           bool violationOrder, LogPriority priority, string task, int error, int state )
         : base( index, date, file, text, filePosition, violationOrder, priority )
      {
         Task = Helper.LogModel.GetString( task );
         Error = error;
         State = state;
      }

      public override string Task { get; }
      public override int Error { get; }
      public override int State { get; }

      public override object this[LogEventValueType idx]
      {
         get
         {
            object rc;
            switch ( idx )
            {
               case LogEventValueType.Error:
                  rc = Error;
                  break;

               case LogEventValueType.Task:
                  rc = Task;
                  break;

               case LogEventValueType.State:
                  // State is returned as a string, as the base indexer returns it.
                  rc = State.ToString();
                  break;

               default:
                  rc = base[idx];
                  break;
            }

            return rc;
         }
      }

      /// <summary>
      /// Returns null for a missing regex or a non-matching line. Groups PR, ER, TS and TX fill
      /// state, error, task and replacement text. A number group that fails to parse leaves 0, so
      /// PR "7" gives state 7 and PR "x" gives 0.
      /// </summary>
      public static LogStdEvent Create( Regex regex
                                      , long index, DateTime date, LogFile file, string text, int filePosition
                                      , bool violationOrder = false, LogPriority priority = LogPriority.Information )
      {
         if ( regex == null )
            return null;
         var match = regex.Match( text );
         if ( match.Success == false )
            return null;
         var group = match.Groups["PR"];
         int state = 0, error = 0;
         if ( group.Success )
            int.TryParse( group.Value, out state );

         group = match.Groups["ER"];
         if ( group.Success )
            int.TryParse( group.Value, out error );

         group = match.Groups["TS"];
         var task = string.Empty;
         // Task and text are taken only from non-empty groups, so an empty TX match keeps the
         // whole line as the text.
         if ( group.Length > 0 )
            task = group.Value;

         group = match.Groups["TX"];
         if ( group.Length > 0 )
            text = group.Value;

         return new LogStdEvent( index, date, file, text, filePosition, violationOrder, priority,
                                 task, error, state );
      }
   }

   public class LogEvent
   {
      public readonly LogFile File;
      public readonly string Text;
      public readonly int Position;

      /// <summary>
      /// Index and DateMessage are writable, while file, text and position are fixed after
      /// construction.
      /// </summary>
      public long Index;
      public DateTime DateMessage;

      private LogEventState _eventState;

      public LogEvent( long index, DateTime date, LogFile file, string text, int filePosition,
                       bool violationOrder, LogPriority priority )
      {
         Index = index;
         DateMessage = date;

         File = file;
         Text = Helper.LogModel.GetString( text );
         Position = filePosition;

         // The priority is held in the low three bits (PriorityMask), so its values must stay below
         // 8 to avoid clashing with the flag bits.
         _eventState = (LogEventState)priority;
         if ( violationOrder )
            _eventState |= LogEventState.ViolationOrder;
      }

      public virtual string Task => string.Empty;
      public virtual int Error => 0;
      public virtual int State => 0;

      /// <summary>
      /// Expects the file's owner to be a LogPlc and that owner's owner to be a LogModel; the casts
      /// throw otherwise.
      /// </summary>
      public DateTime DateWithOffset => ( (LogPlc)File.Owner ).Offset.UpdateDate( DateMessage );
      /// <summary>
      /// RefTime is the offset-adjusted date minus the model's base point, so an event 2 seconds
      /// after the base point gives 00:00:02.
      /// </summary>
      public TimeSpan RefTime => ( ( (LogPlc)File.Owner ).Offset.UpdateDate( DateMessage )
                                  - ( (LogModel)File.Owner.Owner ).BasePoint );

      public LogPriority Priority => (LogPriority)( this._eventState & LogEventState.PriorityMask );

      public bool ViolationOrder => ( _eventState & LogEventState.ViolationOrder ) != 0;
      public bool Checked => ( _eventState & LogEventState.Checked ) != 0;

      /// <summary>
      /// Value types not listed here return null; Date applies the PLC offset, while OriginalDate
      /// returns the date as read.
      /// </summary>
      public virtual object this[LogEventValueType idx]
      {
         get
         {
            switch ( idx )
            {
               case LogEventValueType.Index:
                  return Index;
               case LogEventValueType.Date:
                  return ( (LogPlc)File.Owner ).Offset.UpdateDate( DateMessage );
               case LogEventValueType.OriginalDate:
                  return DateMessage;
               case LogEventValueType.RefTime:
                  return RefTime;
               case LogEventValueType.Text:
                  return Text;
               case LogEventValueType.Priority:
                  return Priority;
               case LogEventValueType.ViolationOrder:
                  return ViolationOrder;
               case LogEventValueType.FilePos:
                  return Position;
               case LogEventValueType.LogName:
                  return File.FilePath.Name;
               case LogEventValueType.PlcName:
                  return File.Plc.Name;
               case LogEventValueType.BookName:
                  // An event whose file has no book shows an empty book name.
                  return File.FirstBook?.Path ?? "";
               case LogEventValueType.State:
                  return State.ToString();
            }

            return null;
         }
      }

      /// <summary>
      /// Flips only the Checked bit, leaving the priority and the order-violation flag unchanged.
      /// </summary>
      public void ToggleCheck()
      {
         if ( ( _eventState & LogEventState.Checked ) != 0 )
            _eventState &= ~LogEventState.Checked;
         else
            _eventState |= LogEventState.Checked;
      }
   }
}
