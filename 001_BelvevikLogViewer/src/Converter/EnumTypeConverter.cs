/*
 * Converts enum values to and from display text read from each member's NameAttribute, falling
 * back to the member name. _initialize fills a name-to-value map and a value-to-name map for the
 * current UI culture, and rebuilds both when that culture changes; each conversion calls it first.
 * For [Flags] enums, the text is a comma-joined list of names, and parsing ORs the named members
 * together through a UInt64 form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;

using Belvevik.LogViewer.Attribute;

namespace Belvevik.LogViewer.Converter
{
    public class EnumTypeConverter : EnumConverter
    {
        #region ■Private

        private readonly bool _isFlags;
        private readonly object _lockObject = new object();

        private Dictionary<string, object> _nameToValue;
        private Dictionary<object, string> _valueToName;
        private CultureInfo _culture;

        #endregion

        #region ■Public

        public EnumTypeConverter(Type type)
            : base(type)
        {
            // Decided once per type; it switches both conversion directions to bit-wise combining.
            _isFlags = EnumType.GetCustomAttribute(typeof(FlagsAttribute)) != null;
            _initialize();
        }

        #endregion

        #region ■Private methods

        private void _initialize()
        {
            // Unlocked fast path; the check repeats inside the lock so that concurrent callers
            // after a culture change build the maps only once.
            if (Thread.CurrentThread.CurrentUICulture.Equals(_culture) && _nameToValue != null) return;
            lock (_lockObject)
            {
                if (Thread.CurrentThread.CurrentUICulture.Equals(_culture) && _nameToValue != null) return;

                var values = Enum.GetValues(EnumType);
                var nameToValue = new Dictionary<string, object>(values.Length);
                var valueToName = new Dictionary<object, string>(values.Length);
                foreach (var value in values)
                {
                    var fieldInfo = EnumType.GetField(Enum.GetName(EnumType, value));
                    // Without a NameAttribute, or when its resource key has no string, the
                    // member's own name is used.
                    var name = fieldInfo.GetCustomAttribute<NameAttribute>()?.Name ?? value.ToString();

                    // Two members sharing a value or a display name make Add throw.
                    nameToValue.Add(name, value);
                    valueToName.Add(value, name);
                }
                _nameToValue = nameToValue;
                _valueToName = valueToName;
                _culture = Thread.CurrentThread.CurrentUICulture;
            }
        }

        /// <summary>
        /// Reads any integral, char or bool value as a ulong bit pattern; signed types go through
        /// Int64, so -1 becomes all ones. Boxed enums report their underlying type code, while
        /// other types return false.
        /// </summary>
        private static bool _tryToUInt64(object value, out ulong number)
        {
            number = 0;
            switch (Convert.GetTypeCode(value))
            {
            case TypeCode.Boolean:
            case TypeCode.Char:
            case TypeCode.Byte:
            case TypeCode.UInt16:
            case TypeCode.UInt32:
            case TypeCode.UInt64:
                number = Convert.ToUInt64(value, CultureInfo.InvariantCulture);
                break;
            case TypeCode.SByte:
            case TypeCode.Int16:
            case TypeCode.Int32:
            case TypeCode.Int64:
                number = (ulong)Convert.ToInt64(value, CultureInfo.InvariantCulture);
                break;
            default:
                return false;
            }
            return true;
        }

        private string _displayName(object value)
        {
            _initialize();
            // Non-flags values need an exact map entry; otherwise null lets callers fall back.
            if (!_isFlags) return _valueToName.TryGetValue(value, out var name) ? name : null;

            if (!_tryToUInt64(value, out var number)) return null;

            // Keeps each member whose bits are all set in the input, e.g. with A=1, B=2, C=4 an
            // input of 5 gives "A, C".
            var strings = _valueToName
                .Where(x =>
                {
                    _tryToUInt64(x.Key, out var d);
                    return (number & d) == d;
                })
                .Select(x => x.Value);
            return string.Join(", ", strings);
        }

        public string GetDisplayName(object value)
        {
            return _displayName(value) ?? value.ToString();
        }

        private object _toEnum(string stringValue)
        {
            _initialize();
            // An unknown name throws KeyNotFoundException rather than returning null.
            if (!_isFlags) return _nameToValue[stringValue];
            // Names may be separated by comma, semicolon, tab or newline and are trimmed; their
            // values are ORed, so "A; C" gives 1 | 4 = 5.
            var list = stringValue.Split(new[] { ',', ';', '\t', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            ulong totalValue = 0;
            foreach (string v in list)
            {
                if (!_tryToUInt64(_nameToValue[v.Trim()], out var number)) return null;
                totalValue |= number;
            }
            return Enum.ToObject(EnumType, totalValue);
        }

        #endregion

        #region ■TypeConverter

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (!(value is string stringValue)) return base.ConvertFrom(context, culture, value);

            value = _toEnum(stringValue);
            return value ?? base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only non-null values headed for string use display names; anything else goes to
            // EnumConverter.
            if (destinationType != typeof(string) || value == null) return base.ConvertTo(context, culture, value, destinationType);

            return _displayName(value) ?? base.ConvertTo(context, culture, value, destinationType);
        }

        #endregion
    }
}
