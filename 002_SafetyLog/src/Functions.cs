namespace SafetyLog;

public static class Functions
{
}
