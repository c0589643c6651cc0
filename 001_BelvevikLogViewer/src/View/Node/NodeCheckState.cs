/*
 * Puts Unknown at -1, below None 0, Check 1 and PartCheck 2.
 */
namespace Belvevik.LogViewer.View.Node
{
    public enum NodeCheckState
    {
        Unknown = -1,
        None = 0,
        Check,
        PartCheck,
    }
}
