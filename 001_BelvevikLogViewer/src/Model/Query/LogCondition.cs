/*
 * A single filter condition on log events that sits in a tree: it compares one event value with a
 * typed operand using a chosen operator, and it can hold child conditions of its own. Every change
 * to the value type, operator or operand goes through _updatePredicate. That method rebuilds the
 * cached delegate _isValue and, when the delegate changed, asks the owning query to recompute.
 * Filtering and FilteringAsync pass an event when _isValue accepts it and, if there are children,
 * at least one child also passes. The state round-trips through XML attributes, with child
 * conditions read and written after them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Belvevik.LogViewer.Converter;
using Belvevik.LogViewer.Model.Base;
using Belvevik.LogViewer.Model.Event;
using Belvevik.LogViewer.Properties;
using Belvevik.LogViewer.Services;

namespace Belvevik.LogViewer.Model.Query
{
    public sealed class LogCondition : LogConditions, IXmlSerializable
    {
        /// <summary>
        /// Allowed condition types for each value data type, indexed by the numeric value of the
        /// data type; built once in the static constructor.
        /// </summary>
        private static readonly ConditionType[][] ConditionsTypes;
        /// <summary>
        /// Shared constant predicates that _updatePredicate falls back to. Because each is a single
        /// instance, a rebuild that lands on the same constant is seen by reference comparison as
        /// no change and does not re-run the query.
        /// </summary>
        private static readonly Func<LogEvent, bool> AlwaysFalse = _ => false;
        private static readonly Func<LogEvent, bool> AlwaysTrue = _ => true;

        private LogEventValueType _valueType;
        private ConditionType _conditionType;
        private object _value;

        /// <summary>
        /// Compiled test of one event against this condition's own operand; set in the constructor
        /// and on every rebuild, so it is never null after construction.
        /// </summary>
        private Func<LogEvent, bool> _isValue;

        /// <summary>
        /// Property names used in change notifications; the last two take the names of members of
        /// other types.
        /// </summary>
        public const string PropertyConditions = nameof(Conditions);
        public const string PropertyUpdateValueType = nameof(UpdateValueType);
        public const string PropertyName = nameof(Name);
        public const string PropertyBasePoint = nameof(LogModel.BasePoint);
        public const string PropertyOffset = nameof(LogPlc.Offset);

        static LogCondition()
        {
            var intTypes = Array.ConvertAll((ConditionInt[]) Enum.GetValues(typeof(ConditionInt)), x => (ConditionType) x);
            var boolTypes = Array.ConvertAll((ConditionBool[]) Enum.GetValues(typeof(ConditionBool)), x => (ConditionType) x);
            var allTypes = (ConditionType[]) Enum.GetValues(typeof(ConditionType));
            // Positions 0 to 3 share the integer-style list, position 4 holds the boolean list and
            // position 5 holds every condition type, so data types must map to the values 0 to 5.
            ConditionsTypes = new[] { intTypes, intTypes, intTypes, intTypes, boolTypes, allTypes };
        }

        /// <summary>
        /// Starts as a text condition using Contains with an empty operand. The closing
        /// _updatePredicate reaches GetQuery, so the owner chain must already lead to a LogQuery.
        /// </summary>
        public LogCondition(LogEntity owner) : base(owner)
        {
            _valueType = LogEventValueType.Text;
            _conditionType = ConditionType.Contains;
            _value = string.Empty;
            _updatePredicate();
        }

        internal LogEventValueType ValueType
        {
            get => _valueType;
            // Assignment goes through UpdateValueType, which may also reset the operand and the
            // condition type.
            set => UpdateValueType(value);
        }
        /// <summary>
        /// Reads _valueType, so it reflects a new type only after _valueType has been assigned.
        /// </summary>
        private ConditionType[] ConditionTypes => ConditionsTypes[(int) _valueType.ValueType()];

        internal ConditionType ConditionType
        {
            get => _conditionType;
            set
            {
                // A condition type that is not allowed for the current data type is replaced by
                // the first allowed one instead of being rejected.
                if (Array.IndexOf(ConditionTypes, value) < 0)
                {
                    value = ConditionTypes[0];
                }
                if (value == _conditionType) { return; }
                var old = _conditionType;
                _conditionType = value;
                _updatePredicate();
                NotifyPropertyChange(nameof(ConditionType), PropertyChangeAction.Change, old);
            }
        }
        public object Value
        {
            get => _value;
            set
            {
                // The operand must be the boxed type that matches the current data type (string
                // for text types), because _updatePredicate unboxes it directly and a mismatch
                // throws InvalidCastException.
                if (_value == value) { return; }
                var old = _value;
                _value = value;
                _updatePredicate();
                NotifyPropertyChange(nameof(Value), PropertyChangeAction.Change, old);
            }
        }

        public string Name
        {
            get
            {
                // Builds a label of the form [value type] condition <operand>, using display names
                // from EnumTypeConverter and leaving the brackets empty when the operand is null.
                var type = new EnumTypeConverter(typeof(ConditionType)).GetDisplayName(_conditionType);
                var valueType = new EnumTypeConverter(typeof(LogEventValueType)).GetDisplayName(_valueType);
                return $"[{valueType}] {type} <{_value ?? string.Empty}>";
            }
        }

        #region IXmlSerializable

        public void ReadXml(XmlReader reader)
        {
            // Dispose first disposes and clears the existing child conditions, so reading replaces
            // the subtree instead of appending to it. A missing or unparseable type or condition
            // attribute keeps the current setting.
            Dispose();
            if (Enum.TryParse(reader.GetAttribute(Resources.XmlAttributeType), out LogEventValueType vt))
            {
                _valueType = vt;
            }
            if (Enum.TryParse(reader.GetAttribute(Resources.XmlAttributeCondition), out ConditionType ct))
            {
                _conditionType = ct;
            }
            // The operand is parsed according to the data type just read. A value that fails to
            // parse falls back to the same defaults UpdateValueType uses, except that text keeps
            // the raw attribute, which may be null.
            var s = reader.GetAttribute(Resources.XmlAttributeValue);
            object value;
            switch (_valueType.ValueType())
            {
                case LogEventValueDataType.DateTime:
                    // DateTime.TryParse uses the current culture, which also accepts the
                    // round-trip form that WriteXml produces.
                    value = DateTime.TryParse(s, out var date) ? date : DateTime.MinValue;
                    break;
                case LogEventValueDataType.TimeSpan:
                    value = TimeSpan.TryParse(s, out var time) ? time : TimeSpan.Zero;
                    break;
                case LogEventValueDataType.Int:
                    value = int.TryParse(s, out var number) ? number : 0;
                    break;
                case LogEventValueDataType.Bool:
                    value = bool.TryParse(s, out var flag) && flag;
                    break;
                case LogEventValueDataType.Priority:
                    value = Enum.TryParse(s, out LogPriority priority) ? priority : LogPriority.Debug;
                    break;
                default:
                    value = s;
                    break;
            }
            _value = value;
            // The factory passed in creates each child condition with this condition as its owner.
            Conditions.ReadXml(reader, () => new LogCondition(this));

            // The predicate is rebuilt once, after every field is set, instead of through the
            // property setters.
            _updatePredicate();
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString(Resources.XmlAttributeType, _valueType.ToString());
            writer.WriteAttributeString(Resources.XmlAttributeCondition, _conditionType.ToString());
            // A date keeps its fractions of a second in the round-trip format, which reads back in any
            // culture; a missing value is written empty.
            writer.WriteAttributeString(Resources.XmlAttributeValue, _value is DateTime date ? date.ToString("o") : _value?.ToString());
            Conditions.WriteXml(writer);
        }

        public XmlSchema GetSchema()
        {
            // No schema is provided, which is the usual return for IXmlSerializable.
            return null;
        }
        #endregion

        internal void UpdateValueType(LogEventValueType value)
        {
            if (_valueType == value)
            {
                return;
            }
            // If the concrete value type changes but the data type stays the same, the operand and
            // condition are kept and only the comparator is rebuilt; a change of data type resets
            // both.
            var valueType = value.ValueType();
            if (_valueType.ValueType() != valueType)
            {
                object v;
                // The operand is reset to the neutral value of the new data type, for example 0
                // for Int or string.Empty for String; an unrecognised data type gives null.
                switch (valueType)
                {
                    case LogEventValueDataType.DateTime:
                        v = DateTime.MinValue;
                        break;
                    case LogEventValueDataType.TimeSpan:
                        v = TimeSpan.Zero;
                        break;
                    case LogEventValueDataType.Int:
                        v = 0;
                        break;
                    case LogEventValueDataType.Bool:
                        v = false;
                        break;
                    case LogEventValueDataType.Priority:
                        v = LogPriority.Debug;
                        break;
                    case LogEventValueDataType.String:
                        v = string.Empty;
                        break;
                    default:
                        v = null;
                        break;
                }
                // _valueType must be assigned before the check below, because ConditionTypes reads
                // it. Example: moving from a string type with Contains to an int type sets the
                // operand to 0 and, if Contains is not in the int list, sets the condition to the
                // first entry of that list.
                _valueType = value;
                var ct = _conditionType;
                if (Array.IndexOf(ConditionTypes, ct) < 0)
                {
                    ct = ConditionTypes[0];
                }
                _conditionType = ct;
                _value = v;
                _updatePredicate();
                // One notification with no old value covers the changes to type, condition and
                // operand together.
                NotifyPropertyChange(nameof(UpdateValueType), PropertyChangeAction.Change, null);
            }
            else
            {
                _valueType = value;
                _updatePredicate();
                NotifyPropertyChange(nameof(UpdateValueType), PropertyChangeAction.Change, null);
            }
        }

        /// <summary>
        /// The own test runs first, and an event that fails it is rejected without checking
        /// children. With no children the event passes; otherwise it passes if any child passes.
        /// Siblings are therefore alternatives combined with OR, and each level narrows its parent
        /// with AND. Example: with children A and B, an event this condition matches passes when A
        /// rejects it and B accepts it.
        /// </summary>
        public bool Filtering(LogEvent @event)
        {
            if (!_isValue(@event))
            {
                return false;
            }
            var count = Conditions.Count;
            if (count == 0)
            {
                return true;
            }
            for (var i = 0; i < count; i++)
            {
                if (Conditions[i].Filtering(@event))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Number of events processed between progress ticks and cancellation checks.
        /// </summary>
        private const int ProgressStep = 10000;

        public async Task<LogEvent[]> FilteringAsync(LogEvent[] input)
        {
            // If progress is already canceled, an empty result is returned before any work.
            if (Helper.ProgressCanceled)
            {
                return Array.Empty<LogEvent>();
            }
            // Adds one tick for each started block of ProgressStep events, rounding up. For
            // example, 25,000 events add 3 ticks, matching the ticks at i = 0, 10,000 and 20,000.
            Helper.ProgressIncMaximum((input.Length + ProgressStep - 1) / ProgressStep);
            // ReSharper disable once SuggestBaseTypeForParameter
            var found = new LogEvent[input.Length];
            int j = 0;
            // For string data types the result is cached for each distinct text read by
            // e[_valueType], so the predicate runs once per text. The cache treats the outcome as
            // depending on that text alone.
            if (_valueType.ValueType() == LogEventValueDataType.String)
            {
                var hsTrue = new HashSet<string>();
                var hsFalse = new HashSet<string>();
                // ReSharper disable once ForCanBeConvertedToForeach
                for (int i = 0, n = input.Length; i < n; i++)
                {
                    if (i % ProgressStep == 0)
                    {
                        Helper.ProgressIncValue(1);
                        if (Helper.ProgressCanceled)
                        {
                            // Cancellation stops the loop and keeps only the matches found so far;
                            // the children below still filter them.
                            break;
                        }
                    }
                    var e = input[i];
                    var text = (string) e[_valueType];
                    if (hsFalse.Contains(text))
                    {
                        continue;
                    }
                    if (hsTrue.Contains(text))
                    {
                        found[j++] = e;
                        continue;
                    }
                    if (!_isValue(e))
                    {
                        hsFalse.Add(text);
                        continue;
                    }
                    found[j++] = e;
                    hsTrue.Add(text);
                }
            }
            else
            {
                // ReSharper disable once ForCanBeConvertedToForeach
                for (int i = 0, n = input.Length; i < n; i++)
                {
                    if (i % ProgressStep == 0)
                    {
                        Helper.ProgressIncValue(1);
                        if (Helper.ProgressCanceled)
                        {
                            break;
                        }
                    }
                    var e = input[i];
                    if (!_isValue(e))
                    {
                        continue;
                    }
                    found[j++] = e;
                }
            }
            // ReSharper disable once InvertIf
            if (j < input.Length)
            {
                input = new LogEvent[j];
                Array.Copy(found, input, j);
            }
            found = input;
            // Children are applied only when at least one event passed. The last argument is true
            // only when more than 100 events remain.
            if (j > 0 && Conditions.Count > 0)
            {
                found = await LogQuery.FilteringConditionsAsync(Conditions, input, found.Length > 100);
            }
            return found;
        }

        private void _updatePredicate()
        {
            // _isValue is cleared so that the typed overloads can leave it null to signal that
            // they built nothing.
            var oldPredicate = _isValue;
            _isValue = null;
            bool ok;
            switch (_valueType.ValueType())
            {
                case LogEventValueDataType.Bool:
                    // A null operand skips building and results in AlwaysFalse; the unboxing casts
                    // require the operand's boxed type to match the data type.
                    ok = _value != null && _updatePredicate((bool) _value);
                    break;
                case LogEventValueDataType.Int:
                    ok = _value != null && _updatePredicate((int) _value);
                    break;
                case LogEventValueDataType.DateTime:
                    ok = _value != null && _updatePredicate((DateTime) _value);
                    break;
                case LogEventValueDataType.TimeSpan:
                    ok = _value != null && _updatePredicate((TimeSpan) _value);
                    break;
                case LogEventValueDataType.Priority:
                    ok = _value != null && _updatePredicate((LogPriority) _value);
                    break;
                default:
                    // The string branch also handles every other data type, and a null operand
                    // reaches it without a check.
                    ok = _updatePredicate((string) _value);
                    break;
            }
            // When nothing was built, ok selects the constant. The typed overloads return false in
            // that case and so give AlwaysFalse, while the early parity result of the string
            // overload can give either constant.
            if (_isValue == null)
            {
                _isValue = ok ? AlwaysTrue : AlwaysFalse;
            }
            // Each newly built lambda is a new reference, so the query is updated after any
            // rebuild that created one; only a rebuild from one constant to the same constant is
            // skipped.
            if (!ReferenceEquals(oldPredicate, _isValue))
            {
                GetQuery().UpdateCondition();
            }
        }

        /// <summary>
        /// Maps the sign of a three-way comparison onto the relational operators. A missing
        /// comparator, or a non-relational condition such as Contains, leaves _isValue null and
        /// returns false.
        /// </summary>
        private bool _updatePredicate<TValue>(Func<LogEvent, TValue, int> comparator, TValue value)
        {
            if (comparator == null)
            {
                return false;
            }
            switch (_conditionType)
            {
                case ConditionType.Equal:
                    _isValue = x => comparator(x, value) == 0;
                    break;
                case ConditionType.NotEqual:
                    _isValue = x => comparator(x, value) != 0;
                    break;
                case ConditionType.Less:
                    _isValue = x => comparator(x, value) < 0;
                    break;
                case ConditionType.NotLess:
                    _isValue = x => comparator(x, value) >= 0;
                    break;
                case ConditionType.Greater:
                    _isValue = x => comparator(x, value) > 0;
                    break;
                case ConditionType.NotGreater:
                    _isValue = x => comparator(x, value) <= 0;
                    break;
                default:
                    _isValue = null;
                    break;
            }
            return _isValue != null;
        }

        private bool _updatePredicate(bool value)
        {
            // Only ViolationOrder has a boolean comparator; other boolean value types get none and
            // therefore end as AlwaysFalse.
            return _updatePredicate<bool>(_valueType == LogEventValueType.ViolationOrder
                ? (Func<LogEvent, bool, int>) LogEventHelper.CmpViolationOrder
                : null, value);
        }

        private bool _updatePredicate(int value)
        {
            // Index, FilePos, Error and TpsState have integer comparators; any other value type
            // ends as AlwaysFalse.
            return _updatePredicate<int>(_valueType switch
            {
                LogEventValueType.Index => (Func<LogEvent, int, int>) LogEventHelper.CmpIndex,
                LogEventValueType.FilePos => LogEventHelper.CmpFileRow,
                LogEventValueType.Error => LogEventHelper.CmpErr,
                LogEventValueType.TpsState => LogEventHelper.CmpTpsState,
                _ => null,
            }, value);
        }

        private bool _updatePredicate(DateTime value)
        {
            return _updatePredicate<DateTime>(_valueType switch
            {
                LogEventValueType.Date => (Func<LogEvent, DateTime, int>) LogEventHelper.CmpDate,
                LogEventValueType.OriginalDate => LogEventHelper.CmpOriginalDate,
                _ => null,
            }, value);
        }

        private bool _updatePredicate(TimeSpan value)
        {
            return _updatePredicate<TimeSpan>(_valueType == LogEventValueType.RefTime
                ? (Func<LogEvent, TimeSpan, int>) LogEventHelper.CmpRefTime
                : null, value);
        }

        private bool _updatePredicate(LogPriority value)
        {
            return _updatePredicate<LogPriority>(_valueType == LogEventValueType.Priority
                ? (Func<LogEvent, LogPriority, int>) LogEventHelper.CmpPriority
                : null, value);
        }

        private bool _updatePredicate(string value)
        {
            // An empty or null operand with a condition ordered before Equal builds no lambda, and
            // the parity of the enum value decides the result: even gives AlwaysTrue and odd gives
            // AlwaysFalse. This also keeps a null operand away from the text tests below, which
            // throw on it.
            if (string.IsNullOrEmpty(value) && _conditionType < ConditionType.Equal)
            {
                // ReSharper disable once PossibleLossOfFraction
                return (int) _conditionType % 2 == 0;
            }
            // Value types without a dedicated comparator compare the text the event shows,
            // ignoring case under the current culture.
            var comparator = _valueType switch
            {
                LogEventValueType.LogName => (Func<LogEvent, string, int>) LogEventHelper.CmpLogName,
                LogEventValueType.PlcName => LogEventHelper.CmpPlcName,
                LogEventValueType.BookName => LogEventHelper.CmpBookName,
                LogEventValueType.Text => LogEventHelper.CmpText,
                LogEventValueType.Mnemonics => LogEventHelper.CmpText,
                LogEventValueType.Task => LogEventHelper.CmpTask,
                // State, SafetyEventCode and SafetyRawData compare the text that the event shows.
                _ => (logEvent, text) => CultureInfo.CurrentCulture.CompareInfo.Compare(logEvent[_valueType] as string ?? string.Empty, text, CompareOptions.IgnoreCase),
            };
            // The lambdas capture the operand when they are built but read _valueType each time
            // they run. Every text test ignores case under the current culture and treats missing
            // text as empty.
            switch (_conditionType)
            {
                case ConditionType.Contains:
                    _isValue = logEvent =>
                        CultureInfo.CurrentCulture.CompareInfo.IndexOf(logEvent[_valueType] as string ?? string.Empty, value, CompareOptions.IgnoreCase) >= 0;
                    break;
                case ConditionType.NotContains:
                    _isValue = logEvent =>
                        CultureInfo.CurrentCulture.CompareInfo.IndexOf(logEvent[_valueType] as string ?? string.Empty, value, CompareOptions.IgnoreCase) < 0;
                    break;
                case ConditionType.StartWith:
                    _isValue = logEvent =>
                        (logEvent[_valueType] as string ?? string.Empty).StartsWith(value, StringComparison.CurrentCultureIgnoreCase);
                    break;
                case ConditionType.NotStartWith:
                    _isValue = logEvent =>
                        !(logEvent[_valueType] as string ?? string.Empty).StartsWith(value, StringComparison.CurrentCultureIgnoreCase);
                    break;
                case ConditionType.EndWith:
                    _isValue = logEvent =>
                        (logEvent[_valueType] as string ?? string.Empty).EndsWith(value, StringComparison.CurrentCultureIgnoreCase);
                    break;
                case ConditionType.NotEndWith:
                    _isValue = logEvent =>
                        !(logEvent[_valueType] as string ?? string.Empty).EndsWith(value, StringComparison.CurrentCultureIgnoreCase);
                    break;
                // Relational conditions use the sign of the comparator, so Less means the event's
                // value sorts before the operand.
                case ConditionType.Equal:
                    _isValue = logEvent => comparator(logEvent, value) == 0;
                    break;
                case ConditionType.NotEqual:
                    _isValue = logEvent => comparator(logEvent, value) != 0;
                    break;
                case ConditionType.Less:
                    _isValue = logEvent => comparator(logEvent, value) < 0;
                    break;
                case ConditionType.NotLess:
                    _isValue = logEvent => comparator(logEvent, value) >= 0;
                    break;
                case ConditionType.Greater:
                    _isValue = logEvent => comparator(logEvent, value) > 0;
                    break;
                case ConditionType.NotGreater:
                    _isValue = logEvent => comparator(logEvent, value) <= 0;
                    break;
                default:
                    _isValue = null;
                    break;
            }
            return _isValue != null;
        }
    }
}
