using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace SafetyLog.Service;

public class ExtendedBinaryReader : BinaryReader
{
    public ExtendedBinaryReader(Stream input, Encoding encoding, bool leaveOpen = false) : base(input, encoding, leaveOpen) { }

    /// <summary>
    /// Reads Marshal.SizeOf(T) bytes into T; bytes missing at the end of the stream read as zero.
    /// </summary>
    public T ReadStruct<T>() where T : struct
    {
        var bytes = ReadBytes(Marshal.SizeOf(typeof(T)));
        Array.Resize(ref bytes, Marshal.SizeOf(typeof(T)));
        return ObjectCreator.ObjectCreator<T>.Create(bytes, typeof(T));
    }
}
