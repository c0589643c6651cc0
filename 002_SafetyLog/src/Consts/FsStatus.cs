/*
 * File-system status codes stored as a uint, from Undefine (0) through Corrupt and IoError.
 */
namespace SafetyLog.Consts;

public enum FsStatus : uint
{
    Undefine,
    Init,
    Ready,
    Corrupt,
    IoError,
}
