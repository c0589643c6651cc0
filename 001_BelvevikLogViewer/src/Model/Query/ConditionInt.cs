/*
 * Offers the comparison subset of ConditionType, Equal through NotGreater, reusing its numbers 6
 * to 11, so a ConditionInt casts straight to the ConditionType member of the same name and shares
 * its resource key.
 */
using System.ComponentModel;

using Belvevik.LogViewer.Attribute;
using Belvevik.LogViewer.Converter;

namespace Belvevik.LogViewer.Model.Query
{
    [TypeConverter(typeof(EnumTypeConverter))]
    public enum ConditionInt
    {
        [Name("ConditionTypeEqual")]
        Equal = (int)ConditionType.Equal,

        [Name("ConditionTypeNotEqual")]
        NotEqual = (int)ConditionType.NotEqual,

        [Name("ConditionTypeLess")]
        Less = (int)ConditionType.Less,

        [Name("ConditionTypeNotLess")]
        NotLess = (int)ConditionType.NotLess,

        [Name("ConditionTypeGreater")]
        Greater = (int)ConditionType.Greater,

        [Name("ConditionTypeNotGreater")]
        NotGreater = (int)ConditionType.NotGreater,
    }
}
