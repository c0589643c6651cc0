/*
 * Presents a TimeOffset's start date, end date and shift as three editable properties with
 * localized names and converters. Each setter writes straight into the TimeOffset field, so edits
 * made in a grid change the value held here, which TimeOffsetDialog reads back after the dialog
 * closes.
 */
using System;
using System.ComponentModel;
using Belvevik.LogViewer.Attribute;
using Belvevik.LogViewer.Converter;
using Belvevik.LogViewer.Model;

namespace Belvevik.LogViewer.View {
  /// <summary>
  /// Класс отображающий в PropertyGrid время сдвига
  /// </summary>
  public class TimeOffsetProperties {
    /// <summary>
    /// Время сдвига
    /// </summary>
    internal TimeOffset TimeOffset;

    [LocalizedDisplayName("LP_OffsetFrom")]
    [TypeConverter(typeof(DateConverter))]
    public DateTime FromDate {
      get => TimeOffset.From;
      set => TimeOffset.From = value;
    }

    [LocalizedDisplayName("LP_OffsetTo")]
    [TypeConverter(typeof(DateConverter))]
    public DateTime ToDate {
      get => TimeOffset.To;
      set => TimeOffset.To = value;
    }

    [LocalizedDisplayName("LP_Offset")]
    [LocalizedDescription("LD_Offset")]
    [TypeConverter(typeof(TimeOffsetConverter))]
    public TimeSpan Offset {
      get => TimeOffset.Value;
      set => TimeOffset.Value = value;
    }
  }
}
