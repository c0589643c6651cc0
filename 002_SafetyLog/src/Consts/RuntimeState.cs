/*
 * Runtime state codes stored as a ushort and numbered 0 to 5 in declared order.
 */
namespace SafetyLog.Consts;

public enum RuntimeState : ushort
{
    Init,
    Config,
    Run,
    Pause,
    Error,
    Step,
}
