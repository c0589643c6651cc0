/*
 * Lists three choices, None, Plc and Book, which EnumTypeConverter displays under their localized
 * resource names.
 */
using System.ComponentModel;

using Belvevik.LogViewer.Attribute;
using Belvevik.LogViewer.Converter;

namespace Belvevik.LogViewer.View
{
    [TypeConverter(typeof(EnumTypeConverter))]
    public enum ColumnColorType
    {
        [Name("ColumnColorTypeNone")]
        None,
        [Name("ColumnColorTypePlc")]
        Plc,
        [Name("ColumnColorTypeBook")]
        Book,
    }
}
