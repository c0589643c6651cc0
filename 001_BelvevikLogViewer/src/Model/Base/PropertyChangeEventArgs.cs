/*
 * Carries a changed property's name, the kind of change and an accompanying value, such as the old
 * value or the disposed object.
 */
using System;

namespace Belvevik.LogViewer.Model.Base
{
   public class PropertyChangeEventArgs : EventArgs
   {
      public readonly string PropertyName;
      public readonly PropertyChangeAction Action;
      public readonly object Value;

      public PropertyChangeEventArgs( string propertyName, PropertyChangeAction action, object value )
      {
         PropertyName = propertyName;
         this.Action = action;
         this.Value = value;
      }
   }
}
