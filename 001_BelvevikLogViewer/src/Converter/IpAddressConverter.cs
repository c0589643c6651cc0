/*
 * Converts IPAddress values to and from text for the property grid. Null stands for text that is
 * missing or does not parse as an IPv4 or IPv6 address.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Net;

namespace Belvevik.LogViewer.Converter
{
   public class IpAddressConverter : StringConverter
   {
      /// <summary>
      /// This shared helper can also be used outside the grid; null input or unparsable text gives
      /// null rather than an exception.
      /// </summary>
      public static IPAddress Convert( string value )
         => value != null && IPAddress.TryParse( value, out var p ) ? p : null;

      public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
      => Convert( value as string );

      public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType ) 
      {
         // A null value or a non-string target yields null, not an empty string.
         if ( value == null || destinationType != typeof( string ) )
            return null;

         return value.ToString();
      }

      public override bool CanConvertFrom( ITypeDescriptorContext context, Type sourceType ) 
      => sourceType == typeof( string );

      public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType )
      => destinationType == typeof( string );
   }
}
