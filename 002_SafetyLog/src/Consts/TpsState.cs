/*
 * State byte used in DataRecord and PlcStatus; only the values 0, 4, 5 and 7 are named.
 */
namespace SafetyLog.Consts;

public enum TpsState : byte
{
    Undef = 00,
    Safety = 04,
    Active = 05,
    Diagnostic = 07,
}
