/*
 * Flag byte of power faults where Good (zero) means no bit is set and several faults can combine.
 */
using System;

namespace SafetyLog.Consts;

[Flags]
public enum PowerState : byte
{
    Good = 0,
    VmonFail = 1 << 0,
    Sens1Fail = 1 << 1,
    Sens2Fail = 1 << 2,
    SecMcu = 1 << 3,
    SecExt = 1 << 4,
}
