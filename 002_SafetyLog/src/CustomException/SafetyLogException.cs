/*
 * Exception the description loader throws when a folder is missing or an XML file fails to load,
 * with the three standard constructors.
 */
using System;

namespace SafetyLog.CustomException;

public class SafetyLogException : Exception
{
    public SafetyLogException() : base() { }
    public SafetyLogException(string message) : base(message) { }
    public SafetyLogException(string message, Exception innerException) : base(message, innerException) { }
}
