/*
 * Wraps one DataRecord with its session status, stream position and owning SafetyFileSystem.
 * ModuleId and LoggerVersion are read from the owner on each access, so DataField decodes the
 * payload only when asked, using the owner's current module.
 */
using SafetyLog.Consts;
using SafetyLog.Model.FileSystem;
using SafetyLog.Service;
using SafetyLog.Service.EventDataParcer;
using SafetyLog.Service.EventDataParcer.TypeDescription.Events;

namespace SafetyLog.Model
{
    public readonly struct LogEvent
    {
        public LogEvent(SafetyFileSystem fs, DataRecord dataRecord, SessionStatus sessionStatus, int position)
        {
            Record = dataRecord;
            Status = sessionStatus;
            Position = position;
            Fs = fs;
        }

        private SafetyFileSystem Fs { get; }
        public long ModuleId => Fs.ModuleId.Key;
        public DataRecord Record { get; }
        /// <summary>
        /// Log type 0 gives null; any other type is parsed afresh on every access.
        /// </summary>
        public IDataField DataField => Record.logType == 0
            ? null
            : DataParser.Parse(Record.logType, ModuleId, LoggerVersion.ToString(), Record.data);

        public SessionStatus Status { get; }

        private byte LoggerVersion => Fs.FsHeader.LoggerVersion;

        public int Position { get; }
    }
}
