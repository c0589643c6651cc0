/*
 * Displays integer values as 0x-prefixed upper-case hex, padded to the full width of their type,
 * and then lets an optional FormatAttribute on the property wrap that text. Non-integer values go
 * to the base converter.
 */
using Belvevik.LogViewer.Attribute;
using System;
using System.ComponentModel;
using System.Globalization;

namespace Belvevik.LogViewer.Converter
{
   public class HexConverter : TypeConverter
   {
      public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destType )
      {
         if ( destType != typeof( string ) )
            return base.ConvertTo( context, culture, value, destType );
         int length;
         // The number of digits per type is twice its byte size, so a short 10 shows as 0x000A and
         // an int 10 as 0x0000000A.
         switch ( value )
         {
            case byte _:
            case sbyte _:
               length = 2;
               break;
            case short _:
            case ushort _:
               length = 4;
               break;
            case int _:
            case uint _:
               length = 8;
               break;
            case long _:
            case ulong _:
               length = 16;
               break;
            default:
               length = 0;
               break;
         }

         if ( length <= 0 )
            return base.ConvertTo( context, culture, value, destType );

         // The interpolation yields a format string such as "0x{0:X4}", which string.Format then
         // applies to the value.
         var str = string.Format( $"0x{{0:X{length}}}", value );
         var attr = (FormatAttribute)context.PropertyDescriptor?.Attributes[typeof( FormatAttribute )];
         return attr?.ToString( str ) ?? str;
      }
   }
}
