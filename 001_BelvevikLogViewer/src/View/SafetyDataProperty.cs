/*
 * Exposes a log event's safety error and safety data as expandable sub-properties. For events that
 * are not LogSafetyEvent, each read returns a newly built ErrorData or UndefinedData instead of
 * null, so the grid still gets an object to show.
 */
using System.ComponentModel;
using Belvevik.LogViewer.Model.Event.Safety;
using Belvevik.LogViewer.Attribute;
using Belvevik.LogViewer.Converter;
using Belvevik.LogViewer.Model.Event;
using SafetyLog.Service.EventDataParcer.TypeDescription.Events;
using SafetyLog.Service.EventDataParcer.TypeDescription.Error;

namespace Belvevik.LogViewer.View {
  [TypeConverter(typeof(ExpandableObjectConverter))]
  internal class SafetyDataProperty {
    readonly LogEvent _owner;

    internal SafetyDataProperty(LogEvent @event) => _owner = @event;

    [LocalizedDisplayName("SafetyError")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public ErrorData Error => _owner is LogSafetyEvent safetyEvent ? safetyEvent.ParcedError : new ErrorData();

    [LocalizedDisplayName("SafetyData")]
    [TypeConverter(typeof(HideDataStringExpandableConverter))]
    public IDataField Data => _owner is LogSafetyEvent safetyEvent ? safetyEvent.Data : new UndefinedData();
  }
}
