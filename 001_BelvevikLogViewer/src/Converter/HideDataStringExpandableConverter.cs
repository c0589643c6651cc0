/*
 * Keeps an expandable object's row text empty in the property grid while its child properties can
 * still be expanded; non-string conversions are left to the base converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Belvevik.LogViewer.Converter
{
   internal class HideDataStringExpandableConverter : ExpandableObjectConverter
   {
      public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destType )
      {
         if ( destType == typeof( string ) )
            return string.Empty;
         return base.ConvertTo( context, culture, value, destType );
      }
   }
}
