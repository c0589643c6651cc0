/*
 * Holds one fixed-size log record whose fields are filled in declaration order by
 * ExtendedBinaryReader.ReadStruct. The computed properties decode the raw fields on every access
 * through DataParser, DataTypeConverter and ErrorParser, so nothing decoded is cached.
 */
using System;
using System.Runtime.InteropServices;
using SafetyLog.Consts;
using SafetyLog.Service;
using SafetyLog.Service.EventDataParcer;
using SafetyLog.Service.EventDataParcer.TypeDescription.Error;

namespace SafetyLog.Model.FileSystem
{
    public readonly struct DataRecord
    {
        /// <summary>
        /// Raw timestamp; MessageDateTime converts it on each read.
        /// </summary>
        private readonly ulong _messageDateTime;
        public readonly ushort logType;

        public readonly SysState sysState;

        public readonly TpsState tpsState;

        public readonly uint errCode;

        public readonly uint sessionId;

        /// <summary>
        /// Eight payload words stored inline in the record, which LogEvent passes to
        /// DataParser.Parse with the log type.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8, ArraySubType = UnmanagedType.U4)]
        public readonly uint[] data;

        public string EventDescription => DataParser.GetEventDescription(logType);

        public DateTime MessageDateTime => DataTypeConverter.UlongToDateTime(_messageDateTime);

        public ErrorData Error => ErrorParser.GetErrorData(errCode);

        public string Mnemonics => DataParser.GetMnemonics(logType);
    }
}
