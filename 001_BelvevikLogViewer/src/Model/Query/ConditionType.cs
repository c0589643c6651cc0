/*
 * Lists twelve match conditions, shown through EnumTypeConverter under localized names. Each
 * positive form takes an even number and its negation the next odd one, from Contains 0 and
 * NotContains 1 to Greater 10 and NotGreater 11; ConditionBool and ConditionInt copy Equal onward.
 */
using System.ComponentModel;

using Belvevik.LogViewer.Attribute;
using Belvevik.LogViewer.Converter;

namespace Belvevik.LogViewer.Model.Query
{
    [TypeConverter(typeof(EnumTypeConverter))]
    public enum ConditionType
    {
        [Name("ConditionTypeContains")]
        Contains,

        [Name("ConditionTypeNotContains")]
        NotContains,

        [Name("ConditionTypeStartWith")]
        StartWith,

        [Name("ConditionTypeNotStartWith")]
        NotStartWith,

        [Name("ConditionTypeEndWith")]
        EndWith,

        [Name("ConditionTypeNotEndWith")]
        NotEndWith,

        [Name("ConditionTypeEqual")]
        Equal,

        [Name("ConditionTypeNotEqual")]
        NotEqual,

        [Name("ConditionTypeLess")]
        Less,

        [Name("ConditionTypeNotLess")]
        NotLess,

        [Name("ConditionTypeGreater")]
        Greater,

        [Name("ConditionTypeNotGreater")]
        NotGreater,
    }
}
