using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace SafetyLog.Service.EventDataParcer.TypeDescription
{
    /// <summary>
    /// Property-grid converter that expands a list into one read-only child per item, labelled 1,
    /// 2, 3 in order. It shows no text for the collapsed value, and values that aren't an IList
    /// fall back to normal object expansion.
    /// </summary>
    public class ExpandedConverter : ExpandableObjectConverter
    {
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object? value,
            Attribute[]? attributes)
        {
            var list = value as IList;
            if (list == null)
                return base.GetProperties(context, value, attributes);

            var collection = new PropertyDescriptorCollection(null);
            for (var i = 0; i < list.Count; i++)
            {
                // Labels are 1-based, so item 0 appears as "1".
                collection.Add(new CustomPropertyDescriptor(list[i], $"{(i + 1)}"));
            }

            return collection;
        }

        public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value,
            Type destType)
        {
            // Converting to a string always yields empty text, so only the children carry the
            // information.
            return destType != typeof(string) ? base.ConvertTo(context, culture, value, destType) : string.Empty;
        }
    }
}
