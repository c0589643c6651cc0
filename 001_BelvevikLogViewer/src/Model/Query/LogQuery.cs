/*
 * Holds one saved query: a named set of conditions, an optional column layout, and the result of
 * filtering the model's events by those conditions. Filtering runs only while the query is dirty.
 * UpdateCondition and UpdateEvents reset the result, mark it dirty and notify listeners. A reset
 * counter lets a running filter discard its result if a reset happened meanwhile. Per-condition
 * results are merged through LogEventHelper.UnionEvt, and name, conditions and columns are saved
 * and restored as XML.
 */
using Belvevik.LogViewer.Model.Base;
using Belvevik.LogViewer.Model.Event;
using Belvevik.LogViewer.Properties;
using Belvevik.LogViewer.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Belvevik.LogViewer.Model.Query
{
   public sealed class LogQuery : LogConditions, IXmlSerializable
   {
      /// <summary>
      /// The counter is shared by all queries; each new query takes the next id, which appears in
      /// its default name.
      /// </summary>
      internal static int LogQueriesCount;
      internal int Id = ++LogQueriesCount;
      private string _name;
      public readonly LogEventsDescription Result = new LogEventsDescription();

      public DateTime MinDate { get; private set; } = DateTime.MinValue;
      public DateTime MaxDate { get; private set; } = DateTime.MinValue;
      /// <summary>
      /// Starts true so that the first Filtering call computes a result.
      /// </summary>
      public bool IsDirty { get; private set; } = true;
      /// <summary>
      /// Counts the resets, so a filter can tell that conditions or events changed while it ran.
      /// </summary>
      private int _clearCount;

      public LogQuery( LogEntity owner )
         : base( owner )
      { }

      public string Name
      {
         // An unnamed query shows the query label and its id, such as the label followed by 3 for
         // the third query created.
         get => string.IsNullOrWhiteSpace( _name ) ? $"{Resources.LP_Query} {Id}" : _name;
         set
         {
            // Whitespace-only names are stored as null, so the default name is shown and blanking
            // an unnamed query raises no notification.
            if ( string.IsNullOrWhiteSpace( value ) )
               value = null;
            if ( _name == value )
               return;
            var old = _name;
            _name = value;
            NotifyPropertyChange( nameof( Name ), PropertyChangeAction.Change, old );
         }
      }
      public View.ColumnData[] Columns { get; set; }
      public int FoundFilesCount => Result.Files?.Length ?? 0;
      public int FoundPlcsCount => Result.Plcs?.Length ?? 0;
      public int FoundBooksCount => Result.Books?.Length ?? 0;
      public int FoundEventsCount => Result.Events?.Length ?? 0;

      public bool IsEmpty
          => Conditions.Count == 0 ||
             ( (LogModel)( (LogQueries)this.Owner ).Owner ).ExistsEvents == false;
      public bool Checked => NodesLinks?.Child.Checked ?? false;

      public void ReadXml( XmlReader reader )
      {
         // Disposing first announces disposal and drops all change subscribers before the stored
         // state is read.
         Dispose();
         {
            var attr = reader.GetAttribute( Resources.XmlAttributeName )?.Trim();
            if ( attr?.Length > 0 )
               _name = attr;
         }
         // IsEmptyElement must be read before Read moves past the start tag; an empty element has
         // no children to read.
         var isEmptyElement = reader.IsEmptyElement;
         reader.Read();
         if ( isEmptyElement )
            return;
         // Child elements are handled until a non-element node is reached, normally the closing
         // tag, which is consumed after the loop.
         while ( reader.EOF is false
                 && reader.NodeType == XmlNodeType.Element )
         {
            switch ( reader.Name )
            {
               case "Conditions":
                  Conditions.ReadXml( reader, () => new LogCondition( this ) );
                  break;
               case "Columns":
               {
                  var cols = new List<View.ColumnData>();
                  cols.ReadXml( reader, () => new View.ColumnData() );
                  if ( cols.Count > 0 )
                     Columns = cols.ToArray();
               }
                  break;
               default:
                  reader.Read();
                  break;
            }
         }

         if ( reader.NodeType == XmlNodeType.EndElement )
            reader.Read();
      }

      public void WriteXml( XmlWriter writer )
      {
         writer.WriteAttributeString( Resources.XmlAttributeName, this._name );

         writer.WriteStartElement( "Conditions" );
         Conditions.WriteXml( writer );
         writer.WriteEndElement();

         // Columns are written only when there are any, and ReadXml likewise leaves Columns
         // unchanged when it reads an empty list.
         if ( ( Columns?.Length ?? 0 ) > 0 )
         {
            var cols = new List<View.ColumnData>( Columns );
            writer.WriteStartElement( "Columns" );
            cols.WriteXml( writer );
            writer.WriteEndElement();
         }
      }

      public XmlSchema GetSchema()
         => null;

      private void _clear()
      {
         Result.Clear();
         MinDate = DateTime.MinValue;
         MaxDate = DateTime.MinValue;
         IsDirty = true;
         _clearCount++;
      }

      /// <summary>
      /// With one condition, its result is returned as is. Otherwise every condition's result is
      /// merged, and a result holding every input event returns the input at once. Cancellation
      /// gives an empty array.
      /// </summary>
      internal static async Task<LogEvent[]> FilteringConditionsAsync( List<LogCondition> conditions, LogEvent[] input, bool parallel )
      {
         if ( Helper.ProgressCanceled )
            return Array.Empty<LogEvent>();

         LogEvent[] rc;
         if ( conditions.Count == 1 )
            rc = await conditions[0].FilteringAsync( input );
         else
         {
            var results = new LogEvent[conditions.Count][];
            var maxCount = 0;
            if ( parallel )
            {
               var tasks = conditions.Select( condition => Task.Run( () => condition.FilteringAsync( input ) ) )
                                     .ToArray();

               for ( var i = 0; i < tasks.Length; i++ )
               {
                  results[i] = await tasks[i];
                  if ( results[i]?.Length > 0 )
                  {
                     if ( results[i].Length == input.Length )
                        return input;
                     // maxCount bounds the merged size: results of 30 and 50 out of 100 events
                     // give 80, while results of 60 and 70 are capped at 100.
                     maxCount = Math.Min( maxCount + results[i].Length, input.Length );
                  }
               }
            }
            else
               for ( int i = 0, j = 0; i < conditions.Count; ++i )
               {
                  // Sequential results are packed from index 0 with j, so empty results leave no
                  // gaps before the merge loop's null check.
                  results[j] = await conditions[i].FilteringAsync( input );
                  if ( results[j]?.Length > 0 )
                  {
                     if ( results[j].Length == input.Length )
                        return input;
                     maxCount = Math.Min( maxCount + results[j].Length, input.Length );
                     j++;
                  }
               }

            var aux = new LogEvent[maxCount];
            var outp = new LogEvent[maxCount];
            var top = 0;
            for ( var i = 0; i < results.Length && results[i] != null; ++i )
            {
               // The two buffers swap before each UnionEvt call, which receives the previous
               // buffer with its filled count top and the next result, and returns the new filled
               // count.
               var tmp = aux;
               aux = outp;
               outp = tmp;
               top = LogEventHelper.UnionEvt( outp, aux, top, results[i] );
            }

            if ( top < outp.Length )
            {
               rc = new LogEvent[top];
               Array.Copy( outp, rc, top );
            }
            else
               rc = outp;
         }

         // When the merge covers every input event, the input array itself is returned.
         return rc.Length == input.Length ? input : rc;
      }

      /// <summary>
      /// The returned task ends with the filter, and IsDirty stays true until then, or after it
      /// when the query was reset while the filter ran.
      /// </summary>
      public async Task Filtering()
      {
         if ( IsDirty == false )
            return;

         // The count is read after the reset, so any later reset from UpdateCondition or
         // UpdateEvents changes it.
         _clear();
         var clearCount = _clearCount;
         var model = ( (LogModel)( (LogQueries)this.Owner ).Owner );

         Result.Initialize( model.Events );
         // When Result reports no events or there are no conditions, the result stays the initial
         // event set and the query becomes clean.
         if ( Result.Exists == false || Conditions.Count == 0 )
         {
            IsDirty = false;
            return;
         }

         // Conditions run in parallel only when there are more than 100 events.
         var events = await FilteringConditionsAsync( Conditions, Result.Events, Result.Events.Length > 100 );
         // A result of conditions or events that changed meanwhile is dropped.
         if ( clearCount != _clearCount )
            return;

         var plcSet = new HashSet<LogPlc>();
         var fileSet = new HashSet<LogFile>();
         var bookSet = new HashSet<LogBook>();
         // Start and end begin at opposite extremes; with no events, MinDate keeps
         // DateTime.MinValue and MaxDate is set to it.
         var start = DateTime.MaxValue;
         var end = DateTime.MinValue;
         foreach ( var evt in events )
         {
            evt.File.CopyBooks( bookSet );
            fileSet.Add( evt.File );
            plcSet.Add( evt.File.Plc );
            var eDate = evt.DateWithOffset;
            if ( end < eDate )
               end = eDate;
            if ( start > eDate )
               start = eDate;
         }

         if ( start != DateTime.MaxValue )
            MinDate = start;
         MaxDate = end;

         // The result gets the filtered events plus the distinct PLCs, files and books they come
         // from.
         Result.Initialize( events, plcSet.ToArray(), fileSet.ToArray(), bookSet.ToArray() );

         IsDirty = false;
      }

      internal void UpdateCondition()
      {
         _clear();
         // Listeners receive the method name as the property name and null as the value.
         NotifyPropertyChange( nameof( UpdateCondition ), PropertyChangeAction.Change, null );
      }

      internal void UpdateEvents()
      {
         _clear();
         NotifyPropertyChange( nameof( UpdateEvents ), PropertyChangeAction.Change, null );
      }

      internal void UpdateTextColumns()
         => View.ColumnData.UpdateText( Columns ?? Array.Empty<View.ColumnData>() );
   }
}
