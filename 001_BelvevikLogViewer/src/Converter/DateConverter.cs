/*
 * Converts DateTime values to and from property-grid text. Input is parsed against a fixed list of
 * day-first patterns, and output uses the date format from the application settings.
 * DateTime.MinValue stands for an empty field in both directions.
 */
using Belvevik.LogViewer.Properties;
using System;
using System.ComponentModel;
using System.Globalization;

namespace Belvevik.LogViewer.Converter
{
   public class DateConverter : DateTimeConverter
   {
      /// <summary>
      /// Patterns are tried in order, with day before month; "%h" needs its percent sign because a
      /// lone h would be read as a standard format. Patterns without a date part take the current
      /// date.
      /// </summary>
      private readonly string[] _dateTimeFormat =
      {
         "d.M.yyyy H:m:s,FFFFFFF", "d.M.yyyy H:m:s.FFFFFFF", "d.M.yyyy H:m:s", "d.M.yyyy H:m", "d.M.yyyy H", "d.M.yyyy",
         "d.M.y H:m:s,FFFFFFF", "d.M.y H:m:s.FFFFFFF", "d.M.y H:m:s", "d.M.y H:m", "d.M.y H", "d.M.y", "d.M",
         "H:m:s,FFFFFFF", "H:m:s.FFFFFFF", "H:m:s", "H:m", "HH", "%h"
      };

      public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
         => sourceType == typeof(string) || base.CanConvertFrom( context, sourceType );

      public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType )
         => destinationType == typeof( string ) || base.CanConvertTo( context, destinationType );

      public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
      {
         if ( !( value is string s ) )
            return base.ConvertFrom( context, culture, value );
         // Blank text becomes DateTime.MinValue, which ConvertTo turns back into an empty string,
         // so clearing a field round-trips.
         if ( string.IsNullOrWhiteSpace( s ) )
            return DateTime.MinValue;
         // A null provider means the current culture is used, and text that matches no pattern
         // falls back to the base converter's own parsing.
         if ( DateTime.TryParseExact( s, _dateTimeFormat, null, DateTimeStyles.AllowWhiteSpaces, out var rc ) == false )
            return base.ConvertFrom( context, culture, value );
         return rc;
      }

      public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType )
      {
         if ( destinationType != typeof( string ) || !( value is DateTime time ) )
            return base.ConvertTo( context, culture, value, destinationType );
         return time == DateTime.MinValue ? string.Empty : time.ToString( Settings.Default.FormatDate );
      }
   }
}
