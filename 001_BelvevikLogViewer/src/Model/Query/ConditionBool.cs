/*
 * Offers the equality subset of ConditionType with matching numbers, Equal 6 and NotEqual 7, so a
 * cast converts between them.
 */
using System.ComponentModel;

using Belvevik.LogViewer.Attribute;
using Belvevik.LogViewer.Converter;

namespace Belvevik.LogViewer.Model.Query
{
    [TypeConverter(typeof(EnumTypeConverter))]
    public enum ConditionBool
    {
        [Name("ConditionTypeEqual")]
        Equal = (int)ConditionType.Equal,

        [Name("ConditionTypeNotEqual")]
        NotEqual = (int)ConditionType.NotEqual,
    }
}
