/*
 * Pairs a session id with a uint data start value, both readonly.
 */
namespace SafetyLog.Model.SystemStatus
{
    public struct Session
    {
        public readonly uint SessionId;
        public readonly uint DataBegin;
    }
}
