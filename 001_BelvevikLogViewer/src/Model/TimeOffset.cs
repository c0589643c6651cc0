using System;
namespace Belvevik.LogViewer.Model
{
    /// <summary>
    ///   Описывающий временной сдвиг.
    /// </summary>
    /// <remarks>
    ///   Временные сдвиги вычиляются тремя способами: от и до дат,
    ///   соотвествующих
    ///   <see cref="LogEvent">событиям журнала событий</see>,
    ///   либо, если даты нулевые, применяется сдвиг
    ///   всех <see cref="LogEvent">событий журнала событий</see>.
    /// </remarks>
    public struct TimeOffset
    {
        /// <summary>
        /// Минимальная дата, начиная с которой применяется временной сдвиг.
        /// </summary>
        public DateTime From;

        /// <summary>
        /// Максимальная дата, для которой применяется временной сдвиг.
        /// </summary>
        public DateTime To;

        /// <summary>
        ///   Временное смещение.
        /// </summary>
        public TimeSpan Value;

        /// <summary>
        /// Возвращает актуальное значение
        /// <see cref="TimeOffset">сдвига времени события журнала событий</see>
        /// из начального значения даты.
        /// </summary>
        /// <param name="originalDate">
        /// Начальное время события журнала событий.
        /// </param>
        /// <returns>
        /// Актуальное время события журнала событий.
        /// </returns>
        public DateTime UpdateDate(DateTime originalDate)
        {
            // No shift applies with a zero offset, before From, or after To. A zero To means no
            // upper bound, and From is checked even when it is MinValue.
            if (Value.Ticks == 0
                || From > originalDate
                || (To.Ticks != 0
                && originalDate > To))
            {
                return originalDate;
            }

            try
            {
                // Adding the offset can go past DateTime's range and throw; the result then clamps
                // to MaxValue for a positive offset or MinValue for a negative one, e.g. MaxValue
                // minus one second plus one hour gives MaxValue.
                originalDate += Value;
            }
            catch
            {
                originalDate = Value.Ticks > 0 ? DateTime.MaxValue : DateTime.MinValue;
            }

            return originalDate;
        }

        /// <summary>
        /// Возвращает временной сдвиг, применяемый к указанной дате.
        /// </summary>
        internal TimeSpan GetOffsetByDate(DateTime originalDate)
        {
            // Uses the same window as UpdateDate with inclusive From and To bounds, but returns
            // the shift instead of the shifted date.
            return (originalDate >= From && (To.Ticks == 0 || To >= originalDate))
                ? Value
                : TimeSpan.Zero;
        }

        /// <summary>
        /// Признак нулевого временного сдвига.
        /// </summary>
        public bool IsEmpty => Value.Ticks == 0;

        /// <summary>
        /// Строковое значение временного сдвига.
        /// </summary>
        /// <returns>
        /// Значение сдвига временной метки события.
        /// </returns>
        public override string ToString()
        {
            return IsEmpty ? string.Empty : Value.ToString();
        }

        /// <summary>
        /// Пустой временной сдвиг.
        /// </summary>
        public static readonly TimeOffset Empty = new TimeOffset
        {
            From = DateTime.MinValue,
            To = DateTime.MinValue,
            Value = TimeSpan.Zero
        };
    }
}
