/*
 * Attribute that carries one name string, set only through its constructor.
 */
using System;

namespace SafetyLog.Service.EventDataParcer.TypeDescription;

public class ChildNameAttribute : Attribute
{
    public ChildNameAttribute(string name)
    {
        Name = name;
    }

    public string Name { get; }
}
