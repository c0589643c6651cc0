/*
 * Wraps one LogEvent and exposes its fields as read-only properties with localized display names
 * and type converters, read through System.ComponentModel metadata. Each getter reads the wrapped
 * event when called, so the values follow the event rather than a copy made at construction.
 */
using System;
using System.Linq;

using System.ComponentModel;
using Belvevik.LogViewer.Model.Event;
using Belvevik.LogViewer.Attribute;
using Belvevik.LogViewer.Converter;

namespace Belvevik.LogViewer.View {
    /// <summary>
    /// Управляет отображением данных события вида LogEvent
    /// </summary>
    internal class LogEvtProperties {
      readonly LogEvent _owner;

      internal LogEvtProperties(LogEvent @event) => _owner = @event;

      [LocalizedDisplayName("LP_EventIndex")]
      public long Index => _owner.Index;

      [LocalizedDisplayName("LP_Source")]
      public string Source => _owner.File.Plc.Name;

      /// <summary>
      /// Book names are joined with "; ", so books A and B show as "A; B", and an empty list shows
      /// as an empty string.
      /// </summary>
      [LocalizedDisplayName("LP_Books")]
      public string Books => string.Join("; ", _owner.File.Books);

      [LocalizedDisplayName("LP_Path")]
      public string Path => _owner.File.FilePath.Path;

      [LocalizedDisplayName("LP_Name")]
      public string File => _owner.File.FilePath.NameExt;

      [LocalizedDisplayName("LP_Row")]
      public int Row => _owner.Position;

      [LocalizedDisplayName("LP_ViolationOrdrer")]
      public bool ViolationOrdrer => _owner.ViolationOrder;

      [LocalizedDisplayName("LP_EventTime")]
      [TypeConverter(typeof(DateConverter))]
      public DateTime OriginalDate => _owner.DateMessage;

      /// <summary>
      /// The offset is looked up from the source's offset table for the event's original date, not
      /// for the shifted date.
      /// </summary>
      [LocalizedDisplayName("LP_Offset")]
      public TimeSpan Offset => _owner.File.Plc.Offset.GetOffsetByDate(_owner.DateMessage);

      [LocalizedDisplayName("LP_TimeWithOffset")]
      [TypeConverter(typeof(DateConverter))]
      public DateTime Date => _owner.DateWithOffset;

      [LocalizedDisplayName("LP_EventPri")]
      public LogPriority Priority => _owner.Priority;

      [LocalizedDisplayName("LP_MsgTask")]
      public string MsgTask => _owner.Task;

      /// <summary>
      /// Events that are not LogStdEvent have no state here and show 0.
      /// </summary>
      [LocalizedDisplayName("LP_MsgPri")]
      public int MsgState => _owner is LogStdEvent stdEvent ? stdEvent.State : 0;

      [LocalizedDisplayName("LP_MsgErr")]
      public int MsgErr => _owner.Error;

      [LocalizedDisplayName("LP_MsgText")]
      public string MsgText => _owner.Text;

      /// <summary>
      /// This property is hidden from browsing, and each read builds a new wrapper over the same
      /// event.
      /// </summary>
      [Browsable(false)]
      public SafetyDataProperty SafetyDataProperty => new SafetyDataProperty(_owner);
    }
}
