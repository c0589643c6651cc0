using System;
using System.Runtime.InteropServices;

namespace SafetyLog.Service.ObjectCreator;

public static class ObjectCreator<T>
{
    /// <summary>
    /// Marshals the bytes into an instance of type, which must fit in them.
    /// </summary>
    public static T Create(byte[] bytes, Type type)
    {
        var handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
        try
        {
            return (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), type);
        }
        finally
        {
            handle.Free();
        }
    }
}
