/*
 * Flag set held in PlcStatus.SysSafetyModeReason, so several reasons can be set at once; bits 0–11
 * and 16–20 are named.
 */
using System;

namespace SafetyLog.Consts;

[Flags]
public enum StateReason : uint
{
    Undef = 0,
    AppPower = 1<<0, 
    AppData = 1<<1,
    EnDrv = 1<<2,
    AppErr = 1<<3,
    HwReset = 1<<4,
    Config = 1<<5,
    NotRdy = 1<<6,
    InvKey = 1<<7,
    Clbr = 1<<8,
    IoWdg = 1<<9,
    FsoeSf = 1<<10,
    HwErr = 1<<11,
    /// <summary>
    /// Bits 12 to 15 have no name, so values using them show as numbers.
    /// </summary>
    RtErr = 1<<16,
    RtMem = 1<<17,
    RtRst = 1<<18,
    FirmwareUpd = 1<<19,
    AfterRts  = 1<<20,
}
