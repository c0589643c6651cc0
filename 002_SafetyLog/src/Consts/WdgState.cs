/*
 * Three-value byte state where zero is Fail rather than Undef, so a default value reads as Fail.
 */
namespace SafetyLog.Consts
{
    public enum WdgState : byte
    {
        Fail,
        Good,
        Undef
    }
}
