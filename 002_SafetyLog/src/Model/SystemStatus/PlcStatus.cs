/*
 * Status snapshot that SafetyFileSystem reads as one block right after the header copies and the
 * parameter area. Field order, field types and the fixed array and string sizes define the byte
 * layout, so reordering or retyping one field shifts every field after it. Enum fields take their
 * width from their underlying type: ResetReason and StateReason use four bytes, and the byte enums
 * use one.
 */
using System.Runtime.InteropServices;
using SafetyLog.Consts;

namespace SafetyLog.Model.SystemStatus;

public struct PlcStatus
{
    public readonly ulong ChipId;
    public readonly ResetReason XResetReason;
    public readonly ulong TimeCounter;
    public readonly uint BoardTypeId;
    public readonly uint SessionId;

    public readonly SysState SysState;
    public readonly SysState SysStateBack;
    public readonly byte SysPmmSt;
    public readonly PsconSelfTestState SysPscon;
    public readonly PowerState SysPower;
    public readonly byte SysSelfTestError;
    public readonly byte SysEsmGr2Error;
    public readonly StateReason SysSafetyModeReason;
    public readonly uint SysEsmErrorState;
    public readonly ulong SysEsmChStatus1;
    public readonly ulong SysEsmChStatus2;
    public readonly ulong SysEsmChStatus3;
    public readonly uint SysPllFail;
    public readonly uint SysCec;
    public readonly uint SysDiag;
    public readonly byte SysFramFs;
    public readonly byte SysFramFsEnable;
    public readonly int SysTemperature;
    public readonly ulong SysErrorDateTime;
    
    /// <summary>
    /// Exactly two inline EcsState entries, five bytes each.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2, ArraySubType = UnmanagedType.Struct)]
    public readonly EcsState[] EscStatus;
    
    public readonly TpsState TpsState;
    public readonly byte TpsEnDrvErr;
    public readonly byte TpsVmonErr;
    public readonly byte TpsDevCntErr;
    public readonly byte TpsExtDiagFails;

    public readonly byte WdgErrorCnt;
    public readonly byte WdgWdFail;
    
    /// <summary>
    /// Four inline entries whose layout comes from the WdgRspStat type.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.Struct)]
    public readonly WdgRspStat[] WdgMissStat;

    public readonly MemState MemStatus;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public readonly ShTest[] MemTest;
    public readonly uint AppStatus;
    public readonly uint PowerApp;

    public readonly RtState RtState;
    public readonly RtInfo RtInfo;
    /// <summary>
    /// Fixed 16-character text closing the block; ByValTStr counts characters, so its byte width
    /// depends on the marshalling character set.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
    public readonly string Version;
}
