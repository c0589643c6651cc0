/*
 * Five status bytes; PlcStatus holds two of these inline in EscStatus.
 */
namespace SafetyLog.Model.SystemStatus;

public struct EcsState
{
    public readonly byte EscState;
    public readonly byte EscErrMaster;
    public readonly byte EscErrWdg;
    public readonly byte EscErrHw;
    public readonly byte EscCfgOk;
}
