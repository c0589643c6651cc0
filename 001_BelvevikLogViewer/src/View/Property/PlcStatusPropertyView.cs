/*
 * Presents a PlcStatus record read-only in a PropertyGrid, grouped by Category into reserved-area,
 * system, ECS, TPS, WDG, memory, app and runtime sections. Scalar properties read the wrapped
 * record on every get. The array and nested sections are wrapped once in the constructor into
 * their own expandable view classes. TypeConverter and Format attributes choose how single values
 * are displayed, and no property has a setter.
 */
using Belvevik.LogViewer.Attribute;
using Belvevik.LogViewer.Converter;
using SafetyLog.Consts;
using SafetyLog.Model;
using SafetyLog.Model.SystemStatus;
using System.ComponentModel;

namespace Belvevik.LogViewer.View.Property
{
  /// <summary>
  /// ExpandableObjectConverter lets this object open into its properties when nested in another
  /// view, with ToString as the collapsed row text.
  /// </summary>
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public class PlcStatusPropertyView
  {
    private readonly PlcStatus _state;

    public PlcStatusPropertyView(PlcStatus state)
    {
      _state = state;
      // Each element of the three arrays gets its own view. The resulting arrays are fixed at
      // construction, so if the record's arrays are later replaced, the new ones are not shown.
      EcsState = System.Array.ConvertAll<EcsState, EcsStatePropertyView>
       (
        state.EscStatus,
        ecs => new EcsStatePropertyView(ecs)
       );

      WdgMissState = System.Array.ConvertAll<WdgRspStat, WdgRspStatPropertyView>
       (
        state.WdgMissStat,
        wdg => new WdgRspStatPropertyView(wdg)
       );

      MemTest = System.Array.ConvertAll<ShTest, ShTestPropertyView>
       (
        state.MemTest,
        mem => new ShTestPropertyView(mem)
       );

      // RtState and RtInfo are likewise wrapped once, here and on the next line.
      RtState = new RtStatePropertyView(_state.RtState);

      RtInfo = new RtInfoPropertyView(_state.RtInfo);
    }

    #region Информация из зарезервированной временной области
    /// <summary>
    /// Shown through HexConverter instead of the default decimal display.
    /// </summary>
    [Category("Reserved area dump")]
    [TypeConverter(typeof(HexConverter))]
    public ulong ChipId
    {
      get { return _state.ChipId; }
    }

    /// <summary>
    /// Read from the record's XResetReason field.
    /// </summary>
    [Category("Reserved area dump")]
    public ResetReason ResetReason
    {
      get { return _state.XResetReason; }
    }

    /// <summary>
    /// The Format attribute supplies the pattern "{0} ms" for FormatConverter.
    /// </summary>
    [Category("Reserved area dump")]
    [TypeConverter(typeof(FormatConverter))]
    [Format("{0} ms")]
    public ulong SystemTime
    {
      get { return _state.TimeCounter; }
    }

    [Category("Reserved area dump")]
    public uint BoardTypeId
    {
      get { return _state.BoardTypeId; }
    }

    [Category("Reserved area dump")]
    public uint SessionId
    {
      get { return _state.SessionId; }
    }
    #endregion

    #region Информация о состоянии подсистемы
    /// <summary>
    /// SysState and SysStateBack are both read from the record on each get and shown through
    /// HexConverter.
    /// </summary>
    [Category("System status")]
    [TypeConverter(typeof(HexConverter))]
    public SysState SysState
    {
      get { return _state.SysState; }
    }

    [Category("System status")]
    [TypeConverter(typeof(HexConverter))]
    public SysState SysStateBack
    {
      get { return _state.SysStateBack; }
    }

    [Category("System status")]
    [TypeConverter(typeof(HexConverter))]
    public byte SysPmmSt
    {
      get { return _state.SysPmmSt; }
    }

    [Category("System status")]
    public PsconSelfTestState SysPsCon
    {
      get { return _state.SysPscon; }
    }

    [Category("System status")]
    public PowerState SysPower
    {
      get { return _state.SysPower; }
    }

    [Category("System status")]
    [TypeConverter(typeof(HexConverter))]
    public byte SysSelfTestError
    {
      get { return _state.SysSelfTestError; }
    }

    [Category("System status")]
    [TypeConverter(typeof(HexConverter))]
    public byte SysEsmGr2Error
    {
      get { return _state.SysEsmGr2Error; }
    }

    [Category("System status")]
    public StateReason SysSafetyModeReason
    {
      get { return _state.SysSafetyModeReason; }
    }

    [Category("System status")]
    [TypeConverter(typeof(HexConverter))]
    public uint SysEsmErrorState
    {
      get { return _state.SysEsmErrorState; }
    }

    /// <summary>
    /// The three SysEsmCHstatus values read SysEsmChStatus1 to 3, which differ only in
    /// capitalization.
    /// </summary>
    [Category("System status")]
    [TypeConverter(typeof(HexConverter))]
    public ulong SysEsmCHstatus1
    {
      get { return _state.SysEsmChStatus1; }
    }

    [Category("System status")]
    [TypeConverter(typeof(HexConverter))]
    public ulong SysEsmCHstatus2
    {
      get { return _state.SysEsmChStatus2; }
    }

    [Category("System status")]
    [TypeConverter(typeof(HexConverter))]
    public ulong SysEsmCHstatus3
    {
      get { return _state.SysEsmChStatus3; }
    }

    [Category("System status")]
    [TypeConverter(typeof(HexConverter))]
    public uint SysPllFail
    {
      get { return _state.SysPllFail; }
    }

    [Category("System status")]
    [TypeConverter(typeof(HexConverter))]
    public uint SysCec
    {
      get { return _state.SysCec; }
    }

    [Category("System status")]
    [TypeConverter(typeof(HexConverter))]
    public uint SysDiag
    {
      get { return _state.SysDiag; }
    }

    [Category("System status")]
    [TypeConverter(typeof(HexConverter))]
    public byte SysFramFs
    {
      get { return _state.SysFramFs; }
    }

    [Category("System status")]
    [TypeConverter(typeof(HexConverter))]
    public byte SysFramFsEnable
    {
      get { return _state.SysFramFsEnable; }
    }

    /// <summary>
    /// Signed and without a converter, so it shows as a plain decimal that may be negative.
    /// </summary>
    [Category("System status")]
    public int SysTemperature
    {
      get { return _state.SysTemperature; }
    }

    /// <summary>
    /// Uses the same millisecond Format pattern as SystemTime and reads SysErrorDateTime.
    /// </summary>
    [Category("System status")]
    [TypeConverter(typeof(FormatConverter))]
    [Format("{0} ms")]
    public ulong SysErrDateTime
    {
      get { return _state.SysErrorDateTime; }
    }
    #endregion

    #region Информация о состоянии ECS
    /// <summary>
    /// CountArrayConverter is applied to each of the three array sections; the elements expand
    /// through their own ExpandableObjectConverter.
    /// </summary>
    [Category("ECS status")]
    [TypeConverter(typeof(CountArrayConverter))]
    public EcsStatePropertyView[] EcsState { get; }
    #endregion

    #region Информация о состоянии TPS
    /// <summary>
    /// Every TPS value goes through HexConverter.
    /// </summary>
    [Category("TPS status")]
    [TypeConverter(typeof(HexConverter))]
    public TpsState TpsState
    {
      get { return _state.TpsState; }
    }

    [Category("TPS status")]
    [TypeConverter(typeof(HexConverter))]
    public byte TpsEnDrvErr
    {
      get { return _state.TpsEnDrvErr; }
    }

    [Category("TPS status")]
    [TypeConverter(typeof(HexConverter))]
    public byte TpsVmonErr
    {
      get { return _state.TpsVmonErr; }
    }

    [Category("TPS status")]
    [TypeConverter(typeof(HexConverter))]
    public byte TpsDevCntErr
    {
      get { return _state.TpsDevCntErr; }
    }

    [Category("TPS status")]
    [TypeConverter(typeof(HexConverter))]
    public byte TpsExtDiagFails
    {
      get { return _state.TpsExtDiagFails; }
    }
    #endregion

    #region Информация о состоянии WDG
    [Category("WDG status")]
    [TypeConverter(typeof(HexConverter))]
    public byte WdgErrorCnt
    {
      get { return _state.WdgErrorCnt; }
    }

    [Category("WDG status")]
    [TypeConverter(typeof(HexConverter))]
    public byte WdgWdFail
    {
      get { return _state.WdgWdFail; }
    }

    /// <summary>
    /// Filled from state.WdgMissStat in the constructor.
    /// </summary>
    [Category("WDG status")]
    [TypeConverter(typeof(CountArrayConverter))]
    public WdgRspStatPropertyView[] WdgMissState { get; }
    #endregion

    #region Информация о состоянии памяти
    /// <summary>
    /// MemStatus has no converter attribute, so it shows with its type's default conversion.
    /// </summary>
    [Category("Memory status")]
    public MemState MemStatus
    {
      get { return _state.MemStatus; }
    }

    [Category("Memory status")]
    [TypeConverter(typeof(CountArrayConverter))]
    public ShTestPropertyView[] MemTest { get; }
    #endregion

    #region Информация о состоянии priority application
    /// <summary>
    /// AppStatus has no converter, unlike PowerApp below, which is shown in hex.
    /// </summary>
    [Category("App status")]
    public uint AppStatus
    {
      get { return _state.AppStatus; }
    }

    [Category("App status")]
    [TypeConverter(typeof(HexConverter))]
    public uint PowerApp
    {
      get { return _state.PowerApp; }
    }
    #endregion

    #region Информация о состоянии runtime
    /// <summary>
    /// The runtime sections are single nested views rather than arrays.
    /// </summary>
    [Category("Runtime status")]
    public RtStatePropertyView RtState { get; }
    #endregion

    #region Информация о runtime
    [Category("Runtime information")]
    public RtInfoPropertyView RtInfo { get; }
    #endregion

    /// <summary>
    /// Without a Category it falls under the PropertyGrid's default Misc group.
    /// </summary>
    public string FirmwareVersion
    {
      get { return _state.Version; }
    }

    /// <summary>
    /// The firmware version becomes this view's collapsed text when nested, as in
    /// SafetyPropertyView.PlsStatus.
    /// </summary>
    public override string ToString()
    {
      return FirmwareVersion;
    }
  }
}
