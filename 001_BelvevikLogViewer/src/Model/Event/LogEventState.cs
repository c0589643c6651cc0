/*
 * Packs a LogPriority into the low three bits, with further flag bits alongside it.
 */
using System;

namespace Belvevik.LogViewer.Model.Event
{
    [Flags]
    public enum LogEventState : byte
    {
        Information = (byte)LogPriority.Information,
        Critical = (byte)LogPriority.Critical,
        Exception = (byte)LogPriority.Exception,
        Error = (byte)LogPriority.Error,
        Warning = (byte)LogPriority.Warning,
        Note = (byte)LogPriority.Note,
        Debug = (byte)LogPriority.Debug,

        /// <summary>
        /// Masking with 0x07 covers priorities 0 to 6 and recovers one, e.g. 0x83 &amp; 0x07 = 3,
        /// Error.
        /// </summary>
        PriorityMask = 0x07,

        Normal = 0x00,
        Checked = 0x30,
        ViolationOrder = 0x80,
    }

    public enum LogPriority : byte
    {
        Information,
        Critical,
        Exception,
        Error,
        Warning,
        Note,
        Debug,
    }
}
