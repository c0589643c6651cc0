/*
 * Save marks a record whose session id is listed in the file header, and Lost marks one whose id
 * is not.
 */
namespace SafetyLog.Consts
{
    public enum SessionStatus : byte
    {
        Save,
        Lost,
    }
}
