/*
 * Parses a whole log image, given as a path, byte array or stream, into a header, a PlcStatus
 * snapshot and a list of LogEvent records. Each constructor runs _open once. It reads the short
 * header to find the version, rereads the full header from position zero, checks the data-area
 * bounds, reads PlcStatus after the header and parameter areas, and then calls _readDataRecord.
 * That method picks ModuleId from all record slots if none is set yet, then walks the record ring
 * starting at the write pointer. IsSafetyLog only compares the header tag with the known versions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SafetyLog.Consts;
using SafetyLog.Model.SystemStatus;
using SafetyLog.Service;
using SafetyLog.Service.EventDataParcer;

namespace SafetyLog.Model.FileSystem;

public class SafetyFileSystem
{
    private HeaderDefines _currentHeader;
    /// <summary>
    /// Filled once during construction, in ring order starting from DeviceDataEnd, and skipping
    /// records whose session id is 0.
    /// </summary>
    public List<LogEvent> DataRecords { get; } = new List<LogEvent>();

    public SafetyFileSystem(byte[] data)
    {
        _open(data);
    }

    public SafetyFileSystem(Stream data)
    {
        _open(data);
    }
    
    public SafetyFileSystem(string path)
    {
        _open(path);
    }

    /// <summary>
    /// Set in _readDataRecord while its Value is null; LogEvent reads it anew on each access, so
    /// setting it later changes how existing events decode.
    /// </summary>
    public KeyValuePair<long, string> ModuleId { get; set; }
    public ISafetyDeviceHeader FsHeader { get; private set; }
    public PlcStatus PlcStatus { get; private set; }

    private void _open(string path)
    {
        using FileStream fileStream = File.OpenRead(path);
        _open(fileStream);
    }
    
    private void _open(byte[] data)
    {
        using MemoryStream fileStream = new (data);
        _open(fileStream);
    }

    private void _open(Stream stream)
    {
        using var extBinReader = new ExtendedBinaryReader(stream, Encoding.Default);
        var fileHeader = extBinReader.ReadStruct<SafetyDeviceHeaderBase>();
        // With no matching Version, FirstOrDefault returns a default HeaderDefines with every
        // field zero, which the Equals check below detects.
        _currentHeader = FsHeaders.Versions.FirstOrDefault(headerDefines =>
            headerDefines.Version == fileHeader.HeaderVersion);

        if (_currentHeader.Equals(new HeaderDefines()))
        {
            throw new NotSupportedException($"Header version {fileHeader.HeaderVersion} not supported");
        }

        // Rewinds so that the full header is read from its first byte rather than after the short
        // prefix.
        extBinReader.BaseStream.Position = 0;
        FsHeader = extBinReader.ReadStruct<SafetyDeviceHeaderV1>();

        // The zero-size test comes first, so the short-circuit keeps the modulo from dividing by
        // zero. Checking begin ≤ end keeps the unsigned subtraction from wrapping. For example,
        // begin 1024, end 1280 and size 64 pass with four whole records.
        if (FsHeader.DeviceDataRecordSize == 0 ||
            FsHeader.DeviceDataRecordSize > stream.Length ||
            FsHeader.DeviceDataBegin > FsHeader.DeviceDataEnd ||
            FsHeader.DeviceDataEnd > stream.Length ||
            (FsHeader.DeviceDataEnd - FsHeader.DeviceDataBegin) % FsHeader.DeviceDataRecordSize != 0)
        {
            throw new InvalidDataException("Invalid data area description in file header");
        }

        // PlcStatus follows every header copy and the parameter area; for example, header length
        // 128 × 2 headers + 512 gives offset 768.
        extBinReader.BaseStream.Position = FsHeader.HeaderLength * FsHeader.HeadersCount +
                                           _currentHeader.ParamAreaSize;
        PlcStatus = extBinReader.ReadStruct<PlcStatus>();
        _readDataRecord(stream);
    }

    /// <summary>
    /// Reads every slot from DeviceDataBegin up to DeviceSize in record-size steps, ignoring the
    /// write pointer, and lets DataParser.GetModuleId choose the id from all of them.
    /// </summary>
    private uint _getModuleId(ExtendedBinaryReader reader)
    {
        uint nextPos = FsHeader.DeviceDataBegin;
        var dataRecords = new List<DataRecord>();
        reader.BaseStream.Position = FsHeader.DeviceDataBegin;
        while (reader.BaseStream.Position < FsHeader.DeviceSize)
        {
            dataRecords.Add(reader.ReadStruct<DataRecord>());
            nextPos += FsHeader.DeviceDataRecordSize;
            reader.BaseStream.Position = nextPos;
        }

        return DataParser.GetModuleId(dataRecords);
    }

    private void _readDataRecord(Stream stream)
    {
        using var extBinReader = new ExtendedBinaryReader(stream, Encoding.Default);

        // A default KeyValuePair has a null Value, so this runs only while no module has been
        // chosen.
        if (ModuleId.Value == null)
        {
            var moduleId = _getModuleId(extBinReader);

            // An unknown id falls back to the entry with key 0; First throws if Modules has no
            // such entry.
            ModuleId = Modules.Any(module =>
                module.Key == moduleId)
                ? Modules.FirstOrDefault(module => module.Key == moduleId)
                : Modules.First(module => module.Key == 0);
        }

        // The records are read from the write pointer round to it again; a pointer at the end of
        // the file stands for the start of the data area.
        uint start = FsHeader.DeviceDataEnd < extBinReader.BaseStream.Length ? FsHeader.DeviceDataEnd : FsHeader.DeviceDataBegin;
        uint offset = start;
        extBinReader.BaseStream.Position = offset;
        // Records whose session id appears in the header are marked Save, and all others Lost.
        var sessionsIds = FsHeader.Sessions.Select(x => x.SessionId).ToArray();
        // The do-while reads at least once and stops when the offset returns to start. For
        // example, begin 1024, end 1152, length 1280 and size 64 read 1152, 1216, wrap to 1024,
        // read 1088, then stop.
        do
        {
            var dataRecord = extBinReader.ReadStruct<DataRecord>();
            var sessionStatus = SessionStatus.Lost;

            if (sessionsIds.Contains(dataRecord.sessionId))
            {
                sessionStatus = SessionStatus.Save;
            }

            // Records with session id 0 are read but not added.
            if (dataRecord.sessionId != 0)
            {
                // The position passed in is where the stream stands after the read, so it is the
                // end of this record, not its start.
                DataRecords.Add(new(this, dataRecord, sessionStatus, (int)extBinReader.BaseStream.Position));
            }

            offset += FsHeader.DeviceDataRecordSize;

            // Wraps at the stream's end, not at DeviceDataEnd, back to the first data slot.
            if (offset >= extBinReader.BaseStream.Length)
            {
                offset = FsHeader.DeviceDataBegin;
            }

            extBinReader.BaseStream.Position = offset;
        } while (offset != start);
    }

    public static bool IsSafetyLog(string path)
    {
        using FileStream fileStream = File.OpenRead(path);
        return IsSafetyLog(fileStream);
    }
    
    public static bool IsSafetyLog(byte[] buffer)
    {
        using MemoryStream fileStream = new(buffer);
        return IsSafetyLog(fileStream);
    }

    public static bool IsSafetyLog(Stream stream)
    {
        // Streams of six bytes or fewer, too short for a tag plus a version, are rejected before
        // any read.
        if (stream.Length <= sizeof(uint) + sizeof(ushort))
        {
            return false;
        }
        
        // The caller's stream stays open.
        using var extBinReader = new ExtendedBinaryReader(stream, Encoding.Default, true);

        // Reads at the stream's current position, which is neither rewound first nor restored
        // afterwards.
        var fileHeader = extBinReader.ReadStruct<SafetyDeviceHeaderBase>();

        // Only the tag is compared, so a known tag with an unsupported version passes here but
        // fails later in _open.
        return FsHeaders.Versions.Any(header => (header.Tag == fileHeader.HeaderTag));
    }

    /// <summary>
    /// Loaded once through DataParser.GetModules when the type is first used, and shared by every
    /// instance.
    /// </summary>
    public static Dictionary<long, string> Modules { get; private set; } =
        DataParser.GetModules();
}
