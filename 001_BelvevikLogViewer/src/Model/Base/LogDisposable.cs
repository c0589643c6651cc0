/*
 * Adds a change event to log entities and a Dispose that announces disposal under the runtime type
 * name. Dispose then drops every subscriber, so later notifications reach no one.
 */
using System;

namespace Belvevik.LogViewer.Model.Base
{
   public class LogDisposable : LogEntity, IDisposable
   {
      public View.Node.NodeLogLink NodesLinks;
      protected LogDisposable( LogEntity owner = null )
         : base( owner )
      { }

      public virtual void Dispose()
      {
         NotifyPropertyChange( GetType().Name, PropertyChangeAction.Dispose, this );
         PropertyChange = null;
      }

      public event Action<object, PropertyChangeEventArgs> PropertyChange;

      protected void NotifyPropertyChange( string propertyName, PropertyChangeAction action, object value )
      {
         PropertyChange?.Invoke( this, new PropertyChangeEventArgs( propertyName, action, value ) );
      }
   }
}
