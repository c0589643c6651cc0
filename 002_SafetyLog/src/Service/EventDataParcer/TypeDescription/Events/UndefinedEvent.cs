/*
 * Event preset with the name Undefined and Russian and English descriptions for an unknown event.
 */
namespace SafetyLog.Service.EventDataParcer.TypeDescription.Events;

public class UndefinedEvent : Event
{
    public UndefinedEvent()
    {
        name = "Undefined";
        descru = "Неизвестное событие";
        descen = "Unknown Event";
    }
}
