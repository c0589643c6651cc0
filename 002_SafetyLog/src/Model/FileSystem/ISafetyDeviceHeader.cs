/*
 * Common view of a log file header. SafetyDeviceHeaderBase fills only the tag, version and header
 * count used to detect the version, while SafetyDeviceHeaderV1 supplies every member once the
 * version is known.
 */
namespace SafetyLog.Model.FileSystem
{
    public interface ISafetyDeviceHeader
    {
        uint HeaderTag { get; }
        ushort HeaderVersion { get; }
        byte FsVersion { get; }
        
        byte LoggerVersion { get; }
        byte HeadersCount { get; }
        byte HeaderLength { get; }
        uint DeviceDataRecordSize { get; }
        uint DeviceSize { get; }
        uint DeviceDataBegin { get; }
        uint DeviceDataEnd { get; }
        uint ReservedAreaStatus { get; }
        byte Valid { get; }
        SystemStatus.Session[] Sessions { get; }
        ulong CrcHeader { get; }
    }
}
