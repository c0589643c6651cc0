/*
 * Full file header, read as one block by SafetyFileSystem after the version check, with each
 * property exposing one private field. SafetyFileSystem checks the data-area fields against the
 * stream length and finds PlcStatus at HeaderLength × HeadersCount plus the parameter area. It
 * also uses the ids in Sessions to mark each record as saved or lost, and treats DeviceDataEnd as
 * the point where ring reading starts.
 */
using System.Runtime.InteropServices;

namespace SafetyLog.Model.FileSystem
{
    public readonly struct SafetyDeviceHeaderV1 : ISafetyDeviceHeader
    {
        private readonly uint _headerTag;
        private readonly ushort _headerVersion;
        private readonly byte _headersCount;
        private readonly byte _headerLength;
        private readonly uint _deviceDataRecordSize;
        private readonly uint _deviceSize;
        private readonly uint _deviceDataBegin;
        private readonly uint _deviceDataEnd;
        private readonly uint _reservedAreaStatus;
        private readonly byte _valid;
        /// <summary>
        /// Exactly six inline sessions, matching SessionsCount in every FsHeaders entry.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6, ArraySubType = UnmanagedType.Struct)]
        private readonly SystemStatus.Session[] _sessions;
        private readonly ulong _crcHeader;

        public uint HeaderTag => _headerTag;
        public ushort HeaderVersion => _headerVersion;
        /// <summary>
        /// Low byte of the version, so 0x0102 gives FsVersion 2, while LoggerVersion takes the high
        /// byte, 1.
        /// </summary>
        public byte FsVersion => (byte)_headerVersion;
        
        public byte LoggerVersion => (byte)(_headerVersion>>8);
        public byte HeadersCount => _headersCount;
        public byte HeaderLength => _headerLength;
        public uint DeviceDataRecordSize => _deviceDataRecordSize;
        public uint DeviceSize => _deviceSize;
        public uint DeviceDataBegin => _deviceDataBegin;
        public uint DeviceDataEnd => _deviceDataEnd;
        public uint ReservedAreaStatus => _reservedAreaStatus;
        public byte Valid => _valid;
        public SystemStatus.Session[] Sessions => _sessions;
        public ulong CrcHeader => _crcHeader;
    }
}
