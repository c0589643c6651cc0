/*
 * Groups runtime state values of mixed widths, including a RuntimeState status, in readonly
 * fields. Structs use sequential layout by default, so field order sets the in-memory layout, and
 * reordering or retyping a field shifts every field after it.
 */
using SafetyLog.Consts;

namespace SafetyLog.Model.SystemStatus
{
    public struct RtState
    {
        public readonly ulong RtAppSign;
        public readonly ulong RtCrc;
        public readonly RuntimeState RtStatus;
        public readonly uint RtAttributes;            //property bits
        public readonly ushort RtTextSize;            //actual runtime code size
        public readonly ushort RtRoSize;
        public readonly ushort RtGoSize;
        public readonly ushort RtTime;
        public readonly ushort RtFsoeTime;
        public readonly ushort RtVarsSendTime;
        public readonly ulong RtForceOverTime;
        public readonly byte RtEadr;
        public readonly ushort RtEcode;
        public readonly byte RtMemoryMode;
    }
}
