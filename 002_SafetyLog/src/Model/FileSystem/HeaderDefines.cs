/*
 * Expected sizes for one header version, as listed in FsHeaders.Versions; Version packs the
 * file-system version in its low byte and the logger version in its high byte.
 */
namespace SafetyLog.Model.FileSystem
{
    public struct HeaderDefines
    {
        public uint Tag;
        public uint Version;
        public uint HeadersCount;
        public uint RecordSize;
        public uint ParamAreaSize;
        public uint ReservedAreaSize;
        public uint SessionsCount;
        public uint LogDataCount;
        public byte FsVersion => (byte)Version;
        public byte LoggerVersion => (byte)(Version>>8);
    }
}
