/*
 * Edits TimeSpan and TimeOffset property values as TimeSpan text in a property grid. Blank text
 * means zero and zero is shown as blank, so the two round-trip; "01:30:00" parses to ninety
 * minutes and prints back the same.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

using Belvevik.LogViewer.Model;

namespace Belvevik.LogViewer.Converter
{
    public class TimeOffsetConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(TimeOffset) || sourceType == typeof(TimeSpan) || sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(TimeOffset) || destinationType == typeof(TimeSpan) || destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (!(value is string strValue)) return base.ConvertFrom(context, culture, value);

            strValue = strValue.Trim();
            var time = TimeSpan.Zero;
            // Unparsable text is handed to the base converter unchanged rather than coerced to
            // zero.
            if (strValue.Length > 0 && !TimeSpan.TryParse(strValue, out time)) return base.ConvertFrom(context, culture, value);

            var property = context as GridItem;
            // Only a grid item whose property is a TimeOffset gets a TimeOffset back; any other
            // context receives the bare TimeSpan.
            if (property?.PropertyDescriptor?.PropertyType != typeof(TimeOffset)) return time;

            // The grid's current TimeOffset supplies everything except Value, which is set to the
            // parsed time.
            var offset = (TimeOffset)property.Value;
            offset.Value = time;
            return offset;

        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType != typeof(string)) return base.ConvertTo(context, culture, value, destinationType);

            TimeSpan? time = value is TimeOffset offset ? offset.Value : value is TimeSpan span ? span : null;

            return time != null && time.Value.Ticks != 0 ? time.Value.ToString() : string.Empty;
        }
    }
}
