using System;
using System.ComponentModel;
using System.Globalization;

namespace SafetyLog.Service.EventDataParcer.TypeDescription
{
    /// <summary>
    /// Property-grid converter that shows an array as text such as "Count = 3" instead of listing
    /// its items; IoData.ChannelsData uses it.
    /// </summary>
    public class ArrayCountConverter : ArrayConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
            Type destType)
        {
            // Conversions to types other than string are left to ArrayConverter.
            if (destType != typeof(string))
            {
                return base.ConvertTo(context, culture, value, destType);
            }
            
            // A value that isn't an array converts to an empty string.
            var display = string.Empty;
                    
            if (value is Array array)
            {
                display = $"Count = {array.Length}";
            }

            return display;
        }
    }
}
