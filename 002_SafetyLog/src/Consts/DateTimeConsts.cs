/*
 * Tick constants for converting between DateTime ticks, seconds, milliseconds and the 1970-01-01
 * tick count.
 */
using System;

namespace SafetyLog.Consts;

public static class DateTimeConsts
{
    public const long TicksPerSecond = 10_000_000;
    public const long TicksPerMillisecond = 10_000;
    public static readonly long Ticks1970 = new DateTime(1970, 1, 1).Ticks;
}
