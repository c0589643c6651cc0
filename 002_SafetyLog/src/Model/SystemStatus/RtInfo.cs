/*
 * Groups runtime size and count values as readonly uint fields; with no constructor, C# code can't
 * set them, so a default instance is all zeros.
 */
namespace SafetyLog.Model.SystemStatus
{
    public struct RtInfo
    {
        public readonly uint FsoeInstanceCount;
        public readonly uint FsoeNodeCount;
        public readonly uint FsoePacketSize;
        public readonly uint SafetyDataSize;
        public readonly uint MaxRtTextSize;
        public readonly uint MaxRtGoSize;
        public readonly uint MaxRtRoSize;
        public readonly uint MaxRtStackSize;
        public readonly uint MaxRtVarsSize;
    }
}
