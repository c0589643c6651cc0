/*
 * Gives an entity its own fore and back colors, which fall back to its owner's colors while unset,
 * and raises a change notification when either is assigned. Both colors are read and written as
 * XML attributes. Color.Empty marks an unset color, so inherited colors are never written back to
 * XML.
 */
using Belvevik.LogViewer.Properties;
using System.Drawing;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Belvevik.LogViewer.Model.Base
{
   public class LogColorEntity : LogDisposable, IXmlSerializable
   {
      private Color _forecolor = Color.Empty;
      private Color _backcolor = Color.Empty;
      protected LogColorEntity( LogEntity owner = null )
         : base( owner )
      { }

      /// <summary>
      /// Hides the read-only base property with a settable one; the getter still goes through the
      /// overridden GetBackColor, so the base property reports the same value.
      /// </summary>
      public new Color BackColor
      {
         get => GetBackColor();
         set => _setBackColor( value );
      }

      public new Color ForeColor
      {
         get => GetForeColor();
         set => _setForeColor( value );
      }

      public virtual XmlSchema GetSchema()
      => null;

      public virtual void ReadXml( XmlReader reader )
      {
         ForeColor = ModelExtesions.ConvertToColor( reader.GetAttribute( Resources.XmlAttributeForeColor ) );
         BackColor = ModelExtesions.ConvertToColor( reader.GetAttribute( Resources.XmlAttributeBackColor ) );
      }

      public virtual void WriteXml( XmlWriter writer )
      {
         // Only colors set on this entity are written, so a color inherited from the owner stays
         // inherited after a save and load.
         if ( _forecolor.IsEmpty == false )
            writer.WriteAttributeString( Resources.XmlAttributeForeColor, ModelExtesions.ConvertToString(_forecolor) );
         if ( _backcolor.IsEmpty == false )
            writer.WriteAttributeString( Resources.XmlAttributeBackColor, ModelExtesions.ConvertToString(_backcolor ));
      }

      protected override Color GetBackColor()
      {
         if ( _backcolor == Color.Empty && this.Owner != null )
            return Owner.BackColor;
         return _backcolor;
      }

      protected override Color GetForeColor()
      {
         if ( _forecolor == Color.Empty && this.Owner != null )
            return Owner.ForeColor;
         return _forecolor;
      }

      private void _setBackColor( Color value)
      {
         // Assigning the current color again raises no notification; the event carries the
         // previous color as its value.
         if ( _backcolor == value )
            return;
         var old = _backcolor;
         _backcolor = value;
         NotifyPropertyChange( nameof(BackColor), PropertyChangeAction.Change, old );
      }

      private void _setForeColor( Color value)
      {
         if ( _forecolor == value )
            return;
         var old = _forecolor;
         _forecolor = value;
         NotifyPropertyChange( nameof( ForeColor ), PropertyChangeAction.Change, old );
      }
   }
}
