/*
 * Four-byte error value with no padding: a 16-bit code followed by class and source bytes.
 * ErrorParser turns Source into text, and DataRecord.Error obtains the whole value from
 * ErrorParser.
 */
using System;
using System.Runtime.InteropServices;

namespace SafetyLog.Service.EventDataParcer.TypeDescription.Error;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public readonly struct ErrorData
{
    private readonly UInt16 _code;
    private readonly byte _class;
    private readonly byte _source;

    public string Source => ErrorParser.GetSource(_source);
    public UInt16 Class => _class;
    public UInt16 Code => _code;

    public override string ToString()
    {
        return $"{Source}; {Class}; {Code};";
    }
}
