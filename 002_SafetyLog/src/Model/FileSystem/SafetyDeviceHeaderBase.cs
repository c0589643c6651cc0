/*
 * Short header prefix, read first so the version can be matched in FsHeaders.Versions. Every other
 * member returns zero or null, so sizes, offsets and sessions come only after the stream is reread
 * as SafetyDeviceHeaderV1.
 */
namespace SafetyLog.Model.FileSystem
{
    public readonly struct SafetyDeviceHeaderBase : ISafetyDeviceHeader
    {
        /// <summary>
        /// These three fields repeat the first three fields of SafetyDeviceHeaderV1, so both reads
        /// see the same tag, version and count.
        /// </summary>
        private readonly uint _headerTag;
        private readonly ushort _headerVersion;
        private readonly byte _headersCount;

        public uint HeaderTag => _headerTag;
        public ushort HeaderVersion => _headerVersion;
        public byte FsVersion => (byte)_headerVersion;

        public byte LoggerVersion => (byte)(_headerVersion>>8);
        public byte HeadersCount => _headersCount;
        public byte HeaderLength => 0;
        public uint DeviceDataRecordSize => 0;
        public uint DeviceSize => 0;
        public uint DeviceDataBegin => 0;
        public uint DeviceDataEnd => 0;
        public uint ReservedAreaStatus => 0;
        public byte Valid => 0;
        public SystemStatus.Session[] Sessions => null;
        public ulong CrcHeader => 0;
    }
}
