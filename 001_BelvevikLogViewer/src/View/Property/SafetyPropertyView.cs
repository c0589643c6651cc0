/*
 * Presents a LogSafety in a PropertyGrid. Header fields are read live from safety.Header on each
 * get. The sessions, the PlcStatusPropertyView and the module-type helper are built once in the
 * constructor.
 */
using Belvevik.LogViewer.Converter;
using Belvevik.LogViewer.Model.Event.Safety;
using SafetyLog.Model.SystemStatus;
using System;
using System.ComponentModel;

namespace Belvevik.LogViewer.View.Property
{
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public class SafetyPropertyView
  {
    private readonly LogSafety _safety;
    private readonly SafetyModuleTypePropertyView _moduleType;

    public SafetyPropertyView(LogSafety safety)
    {
      _safety = safety;
      // Reads and writes of ModuleType go through this helper, created once per view.
      _moduleType = new SafetyModuleTypePropertyView(safety);

      Sessions = Array.ConvertAll<Session, SafetySessionPropertyView>
      (
       safety.Header.Sessions,
       session => new SafetySessionPropertyView(session)
      );

      PlsStatus = new PlcStatusPropertyView(_safety.PlcState);
    }

    /// <summary>
    /// The only property here with a setter, so it is editable in the grid;
    /// SafetyModuleTypeConverter is attached to its string value.
    /// </summary>
    [TypeConverter(typeof(SafetyModuleTypeConverter))]
    public string ModuleType
    {
      get { return _moduleType.ModuleType; }
      set { _moduleType.ModuleType = value; }
    }

    #region Информация из заголовка лога
    public byte FsVersion
    {
      get { return _safety.Header.FsVersion; }
    }

    public byte LoggerVersion
    {
      get { return _safety.Header.LoggerVersion; }
    }

    public byte HeadersCount
    {
      get { return _safety.Header.HeadersCount; }
    }

    public byte HeaderLen
    {
      get { return _safety.Header.HeaderLength; }
    }

    public uint DeviceDataRecordSize
    {
      get { return _safety.Header.DeviceDataRecordSize; }
    }

    public uint DeviceSize
    {
      get { return _safety.Header.DeviceSize; }
    }

    public uint DeviceDataBegin
    {
      get { return _safety.Header.DeviceDataBegin; }
    }

    public uint DeviceDataEnd
    {
      get { return _safety.Header.DeviceDataEnd; }
    }

    public uint ReservedAreaStatus
    {
      get { return _safety.Header.ReservedAreaStatus; }
    }

    /// <summary>
    /// Valid is shown as a raw byte with no converter.
    /// </summary>
    public byte Valid
    {
      get { return _safety.Header.Valid; }
    }

    /// <summary>
    /// One view per header session, fixed when this view is built.
    /// </summary>
    [TypeConverter(typeof(CountArrayConverter))]
    public SafetySessionPropertyView[] Sessions { get; }
    #endregion

    public PlcStatusPropertyView PlsStatus { get; }

    /// <summary>
    /// For example, FsVersion 2 and LoggerVersion 5 give "FS ver 2, Logger ver 5".
    /// </summary>
    public override string ToString()
    {
      return string.Format("FS ver {0}, Logger ver {1}",
        _safety.Header.FsVersion, _safety.Header.LoggerVersion);
    }
  }
}
