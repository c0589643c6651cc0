/*
 * Formats a property value for display through the FormatAttribute placed on that property. It
 * falls back to the value's own ToString when the property has no such attribute or no descriptor
 * is available.
 */
using Belvevik.LogViewer.Attribute;
using System;
using System.ComponentModel;
using System.Globalization;

namespace Belvevik.LogViewer.Converter
{
   public class FormatConverter : TypeConverter
   {
      public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destType )
      {
         if ( destType != typeof( string ) )
            return base.ConvertTo( context, culture, value, destType );
         var attr = (FormatAttribute)context.PropertyDescriptor?.Attributes[typeof( FormatAttribute )];
         return attr?.ToString( value ) ?? value.ToString();
      }
   }
}
