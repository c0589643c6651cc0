/*
 * Offers two choices, Any and Selected, shown through EnumTypeConverter with localized names;
 * without a modifier the enum is internal.
 */
using System.ComponentModel;

using Belvevik.LogViewer.Attribute;
using Belvevik.LogViewer.Converter;

namespace Belvevik.LogViewer.View.Property
{
    [TypeConverter(typeof(EnumTypeConverter))]
    enum ColumnSourcesType
    {
        [Name("ColumnSourcesTypeAny")]
        Any,
        [Name("ColumnSourcesTypeSelected")]
        Selected,
    }
}
