/*
 * Two-value application state stored as a ushort: Init (0) then Ready (1).
 */
namespace SafetyLog.Consts;

public enum AppState : ushort
{
    Init,
    Ready,
}
