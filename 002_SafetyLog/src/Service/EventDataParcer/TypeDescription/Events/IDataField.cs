/*
 * Exposes a Length and indexed access returning key/value DictionaryEntry items.
 */
using System.Collections;

namespace SafetyLog.Service.EventDataParcer.TypeDescription.Events
{
    public interface IDataField
    {
        int Length { get; }
        DictionaryEntry this[int index] { get; }
    }
}
