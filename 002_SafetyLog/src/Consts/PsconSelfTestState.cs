/*
 * Byte-sized self-test result, Undef (0), Ok or Error, read into PlcStatus.SysPscon.
 */
namespace SafetyLog.Consts
{
    public enum PsconSelfTestState : byte
    {
        Undef,
        Ok,
        Error
    }
}
