/*
 * Shows an array in a property grid as the localized count label followed by its length, such as
 * "= 3" after the label for three elements. A non-array value shows as an empty string, and other
 * target types go to the base array converter.
 */
using Belvevik.LogViewer.Properties;
using System;
using System.ComponentModel;
using System.Globalization;

namespace Belvevik.LogViewer.Converter
{
   public class CountArrayConverter : ArrayConverter
   {
      public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destType )
      {
         if ( destType != typeof( string ) )
            return base.ConvertTo( context, culture, value, destType );
         var str = string.Empty;
         if ( value is Array val )
            str = $"{Resources.LP_Count} = {val.Length}";
         return str;
      }
   }
}
