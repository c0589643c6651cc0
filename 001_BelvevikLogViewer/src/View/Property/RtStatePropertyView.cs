/*
 * Wraps an RtState record as an expandable PropertyGrid node whose fourteen read-only values are
 * read from the record on each get. None has a converter attribute, so all show in their default
 * form.
 */
using SafetyLog.Model.SystemStatus;
using System.ComponentModel;

namespace Belvevik.LogViewer.View.Property
{
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public class RtStatePropertyView
  {
    private readonly RtState _state;

    public RtStatePropertyView(RtState state)
    {
      _state = state;
    }

    /// <summary>
    /// RtAppSign and RtCrc are ulong and shown in decimal, unlike the hex-converted fields of
    /// PlcStatusPropertyView.
    /// </summary>
    public ulong RtAppSign
    {
      get { return _state.RtAppSign; }
    }

    public ulong RtCrc
    {
      get { return _state.RtCrc; }
    }

    /// <summary>
    /// The only enum-typed value; it shows by its member name, both here and in ToString, when the
    /// value is defined.
    /// </summary>
    public SafetyLog.Consts.RuntimeState RtStatus
    {
      get { return _state.RtStatus; }
    }

    public uint RtAttributes
    {
      get { return _state.RtAttributes; }
    }

    public ushort RtTextSize
    {
      get { return _state.RtTextSize; }
    }

    public ushort RtRoSize
    {
      get { return _state.RtRoSize; }
    }

    public ushort RtGoSize
    {
      get { return _state.RtGoSize; }
    }

    public ushort RtTime
    {
      get { return _state.RtTime; }
    }

    public ushort RtFsoeTime
    {
      get { return _state.RtFsoeTime; }
    }

    public ushort RtVarsSendTime
    {
      get { return _state.RtVarsSendTime; }
    }

    public ulong RtForceOverTime
    {
      get { return _state.RtForceOverTime; }
    }

    public byte RtEadr
    {
      get { return _state.RtEadr; }
    }

    public ushort RtEcode
    {
      get { return _state.RtEcode; }
    }

    public byte RtMemoryMode
    {
      get { return _state.RtMemoryMode; }
    }

    /// <summary>
    /// Concatenates all fourteen values in property order with "; " separators; this string is the
    /// collapsed row text in the grid.
    /// </summary>
    public override string ToString()
    {
      return _state.RtAppSign + "; "
        + _state.RtCrc + "; "
        + _state.RtStatus + "; "
        + _state.RtAttributes + "; "
        + _state.RtTextSize + "; "
        + _state.RtRoSize + "; "
        + _state.RtGoSize + "; "
        + _state.RtTime + "; "
        + _state.RtFsoeTime + "; "
        + _state.RtVarsSendTime + "; "
        + _state.RtForceOverTime + "; "
        + _state.RtEadr + "; "
        + _state.RtEcode + "; "
        + _state.RtMemoryMode;
    }
  }
}
