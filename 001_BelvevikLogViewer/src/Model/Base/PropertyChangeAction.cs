/*
 * Lists four kinds of property change: change, add, remove, dispose.
 */
namespace Belvevik.LogViewer.Model.Base
{
    public enum PropertyChangeAction
    {
        Change,
        AddNew,
        Remove,
        Dispose,
    }
}
