/*
 * Names nine node kinds, numbered 0 to 8 in declaration order.
 */
namespace Belvevik.LogViewer.View.Node
{
    public enum NodeLogType
    {
        Model,
        Plc,
        Folder,
        File,
        Book,
        BookFile,
        Queries,
        Query,
        Condition,
    }
}
