/*
 * Byte-sized memory status from Undef (0) to Fail, read into PlcStatus.MemStatus.
 */
namespace SafetyLog.Model
{
    public enum MemState : byte
    {
        Undef,
        Good,
        Warning,
        Fail
    }
}
