/*
 * Reset cause stored as a uint and read into PlcStatus.XResetReason, with Unknown as zero.
 */
namespace SafetyLog.Consts;

public enum ResetReason : uint
{
    Unknown,
    PowerOn,
    OscillatorFailure,
    WatchdogExpirty,
    SoftwareDebug,
    IcePick,
    CpuSelfTest,
    Software,
    RstWarm,
    RstError,
}
