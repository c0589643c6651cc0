/*
 * Lists the supported log file layouts, one HeaderDefines per header version. SafetyFileSystem
 * matches a file's header version against this table to choose the layout, and IsSafetyLog checks
 * the tag against it. The four entries differ only in Version, where the low byte is the
 * file-system version and the high byte the logger version: 0x0101 is fs 1, logger 1, and 0x0002
 * is fs 2, logger 0.
 */
using System;
using SafetyLog.Model.FileSystem;

namespace SafetyLog.Consts;

internal static class FsHeaders
{
    /// <summary>
    /// Every entry has the same tag, so the tag alone identifies a log file and the version selects
    /// the entry.
    /// </summary>
    internal static readonly HeaderDefines[] Versions =
    [
        new ()
        {
            Tag = 0xAA55AA55,
            Version = 0x0101,
            HeadersCount = 2,
            RecordSize = 64,
            ParamAreaSize = 512,
            ReservedAreaSize = 512,
            SessionsCount = 6,
            LogDataCount = 8,
        },
        new ()
        {
            Tag = 0xAA55AA55,
            Version = 0x0001,
            HeadersCount = 2,
            RecordSize = 64,
            ParamAreaSize = 512,
            ReservedAreaSize = 512,
            SessionsCount = 6,
            LogDataCount = 8,
        },
        new ()
        {
            Tag = 0xAA55AA55,
            Version = 0x0102,
            HeadersCount = 2,
            RecordSize = 64,
            ParamAreaSize = 512,
            ReservedAreaSize = 512,
            SessionsCount = 6,
            LogDataCount = 8,
        },
        new ()
        {
            Tag = 0xAA55AA55,
            Version = 0x0002,
            HeadersCount = 2,
            RecordSize = 64,
            ParamAreaSize = 512,
            ReservedAreaSize = 512,
            SessionsCount = 6,
            LogDataCount = 8,
        },
    ];
}
