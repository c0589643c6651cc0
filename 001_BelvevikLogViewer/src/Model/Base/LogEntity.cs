/*
 * Base of the log model: each entity may have an owner, and its colors are looked up along the
 * owner chain, ending in Color.Empty when no entity on the chain supplies one.
 */
using System.Drawing;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Belvevik.LogViewer.Model.Base
{
   public class LogEntity
   {
      public LogEntity Owner;
      protected LogEntity( LogEntity owner = null )
         : base()
         => Owner = owner;

      public Color BackColor => GetBackColor();
      public Color ForeColor => GetForeColor();
      public const string PropertyForeColor = nameof(ForeColor);
      public const string PropertyBackColor = nameof(BackColor);

      protected virtual Color GetBackColor()
         => this.Owner?.GetBackColor() ?? Color.Empty;
      protected virtual Color GetForeColor()
         => this.Owner?.GetForeColor() ?? Color.Empty;
   }
}
