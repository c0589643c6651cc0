/*
 * Holds three readonly uint response error counters: token, sequence and early-token errors.
 */
namespace SafetyLog.Model.SystemStatus
{
    public struct WdgRspStat
    {
        public readonly uint RspTokenErrorCount;
        public readonly uint RspSeqErrorCount;
        public readonly uint RspTokenEarlyErrorCount;
    }
}
