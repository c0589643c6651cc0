/*
 * Adapts a binary safety log to the viewer's event model. LogSafety parses a byte buffer through
 * SafetyFileSystem and exposes its header, PLC status and module id. GetEvents sets the file's
 * date range and wraps each record as a LogSafetyEvent. That event copies session, status, error
 * and state fields from the record and exposes them, together with the event code and raw data
 * words, through the value indexer.
 */
using Belvevik.LogViewer.Model.Base;
using SafetyLog.Model;
using SafetyLog.Model.FileSystem;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belvevik.LogViewer.Model.Event.Safety
{
   public class LogSafetyEvent : LogEvent
   {
      /// <summary>
      /// The index is the message time in ticks, and the priority is Error for any non-zero error
      /// code, otherwise Information; order violation is never flagged.
      /// </summary>
      private LogSafetyEvent( LogFile file, SafetyLog.Model.LogEvent @event )
         : base( @event.Record.MessageDateTime.Ticks, @event.Record.MessageDateTime,
                 file, @event.Record.EventDescription, @event.Position,
                 false, @event.Record.errCode == 0 ? LogPriority.Information : LogPriority.Error )
      {
         Task = $"{@event.Record.sessionId} {@event.Status}";
         Error = (int)@event.Record.errCode;
         _sysState = @event.Record.sysState;
         TpsState = @event.Record.tpsState;
         Data = @event.DataField;
         ParcedError = @event.Record.Error;
         Mnemonics = @event.Record.Mnemonics;
         _eventId = @event.Record.logType;
         _rawData = @event.Record.data;
      }

      public SafetyLog.Service.EventDataParcer.TypeDescription.Events.IDataField Data { get; }

      public SafetyLog.Service.EventDataParcer.TypeDescription.Error.ErrorData ParcedError { get; }

      public override string Task { get; }
      public override int Error { get; }
      public SafetyLog.Consts.TpsState TpsState { get; }

      private string Mnemonics { get; }

      private readonly SafetyLog.Consts.SysState _sysState;
      private readonly uint _eventId;
      private readonly uint[] _rawData;

      /// <summary>
      /// Each raw word is shown as eight hex digits separated by spaces, so words 1 and 255 give
      /// "00000001 000000FF".
      /// </summary>
      private string RawData => string.Join( " ", _rawData.Select( x => x.ToString( "X8" ) ) );

      public override object this[LogEventValueType idx]
      {
         get
         {
            switch ( idx )
            {
               case LogEventValueType.Task:
                  return Task;
               case LogEventValueType.Error:
                  return Error;
               case LogEventValueType.TpsState:
                  return TpsState;
               case LogEventValueType.State:
                  return _sysState.ToString();
               case LogEventValueType.Mnemonics:
                  return Mnemonics;
               case LogEventValueType.SafetyEventCode:
                  // The code gets at least four hex digits, so code 0x1A shows as 0x001A.
                  return $"0x{this._eventId:X4}";
               case LogEventValueType.SafetyRawData:
                  return RawData;
               default:
                  return base[idx];
            }
         }
      }

      /// <summary>
      /// An event equal to its type's default yields null, so arrays built from these events can
      /// hold null entries.
      /// </summary>
      internal static LogSafetyEvent Create( LogFile file, SafetyLog.Model.LogEvent @event )
      {
         if ( @event.Equals( default( SafetyLog.Model.LogEvent ) ) )
            return null;
         return new LogSafetyEvent( file, @event );
      }
   }

   public class LogSafety
   {
      private readonly LogFile _file;
      private readonly SafetyFileSystem _fileSystem;

      public LogSafety( LogFile file, byte[] buffer )
      {
         _file = file;
         _fileSystem = new SafetyFileSystem( buffer );
      }

      public ISafetyDeviceHeader Header => _fileSystem?.FsHeader;
      public SafetyLog.Model.SystemStatus.PlcStatus PlcState => _fileSystem?.PlcStatus ?? default;

      /// <summary>
      /// The module id is read from and written to the parsed file system directly.
      /// </summary>
      public KeyValuePair<long, string> ModuleId
      {
         get => _fileSystem.ModuleId;
         set => _fileSystem.ModuleId = value;
      }

      public static bool IsSafetyLog( byte[] buffer )
         => SafetyFileSystem.IsSafetyLog( buffer );

      /// <summary>
      /// Besides returning the events, this stores the file's date range on the file; it returns
      /// null instead of an empty array when there are no records.
      /// </summary>
      public LogSafetyEvent[] GetEvents()
      {
         // Timestamps before 1971 are ignored for MinDate. If no record is later than that,
         // MinDate is DateTime.MinValue, as is MaxDate when there are no records at all.
         _file.MinDate = _fileSystem.DataRecords.Where( logEvent => logEvent.Record.MessageDateTime > new DateTime( 1971, 1, 1 ) )
                                   .Select( logEvent => logEvent.Record.MessageDateTime ).DefaultIfEmpty().Min();
         _file.MaxDate = _fileSystem.DataRecords.Select( logEvent => logEvent.Record.MessageDateTime ).DefaultIfEmpty().Max();
         var rc = _fileSystem.DataRecords.Select( logEvent => LogSafetyEvent.Create( _file, logEvent ) ).ToArray();
         if ( rc.Length == 0 )
            return null;
         return rc;
      }
   }
}
