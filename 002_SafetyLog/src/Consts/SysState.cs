/*
 * System state byte, read into both PlcStatus.SysState and SysStateBack; Unlock is 64, outside the
 * 0–4 run.
 */
namespace SafetyLog.Consts;

public enum SysState : byte
{
    Init = 0,
    Config = 1,
    Run = 2,
    Safety = 3,
    Lock = 4,
    Unlock = 64,
}
