/*
 * Defines the values a log event exposes and a separate set of data kinds. LogEventValueType is
 * shown through EnumTypeConverter under resource keys formed as "LogEventValueType" plus the
 * member name, while LogEventValueDataType carries no converter and shows raw names.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;

using Belvevik.LogViewer.Attribute;
using Belvevik.LogViewer.Converter;

namespace Belvevik.LogViewer.Model.Event
{
    [TypeConverter(typeof(EnumTypeConverter))]
    public enum LogEventValueType
    {
        [Name("LogEventValueTypeIndex")]
        Index,
        [Name("LogEventValueTypeDate")]
        Date,
        [Name("LogEventValueTypeOriginalDate")]
        OriginalDate,
        [Name("LogEventValueTypeRefTime")]
        RefTime,
        [Name("LogEventValueTypeMnemonics")]
        Mnemonics,
        [Name("LogEventValueTypeSafetyEventCode")]
        SafetyEventCode,
        [Name("LogEventValueTypeText")]
        Text,
        /// <summary>
        /// This key breaks the pattern: SafetyRawData is looked up as
        /// LogEventValueTypeRawEventData, so a resource rename must follow the key, not the member.
        /// </summary>
        [Name("LogEventValueTypeRawEventData")]
        SafetyRawData,
        [Name("LogEventValueTypeTask")]
        Task,
        [Name("LogEventValueTypeError")]
        Error,
        [Name("LogEventValueTypeState")]
        State,
        [Name("LogEventValueTypeTpsState")]
        TpsState,
        [Name("LogEventValueTypePriority")]
        Priority,
        [Name("LogEventValueTypeViolationOrder")]
        ViolationOrder,
        [Name("LogEventValueTypeFilePos")]
        FilePos,
        [Name("LogEventValueTypeLogName")]
        LogName,
        [Name("LogEventValueTypePlcName")]
        PlcName,
        [Name("LogEventValueTypeBookName")]
        BookName,
    }

    public enum LogEventValueDataType
    {
        DateTime,
        TimeSpan,
        Int,
        Priority,
        Bool,
        String,
    }
}
