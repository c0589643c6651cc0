/*
 * Turns raw logger values into .NET ones: a millisecond count becomes a DateTime from a fixed tick
 * base, and any nonzero byte becomes true.
 */
using System;
using SafetyLog.Consts;

namespace SafetyLog.Service;

public static class DataTypeConverter
{
    /// <summary>
    /// Milliseconds since 1970-01-01.
    /// </summary>
    public static DateTime UlongToDateTime(ulong value) =>
        new(DateTimeConsts.Ticks1970 + (long)value * DateTimeConsts.TicksPerMillisecond);

    public static bool ByteToBool(byte value) => value != 0;
}
