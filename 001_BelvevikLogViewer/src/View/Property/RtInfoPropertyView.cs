/*
 * Wraps an RtInfo record as an expandable PropertyGrid node of read-only uint values, each read
 * from the record on every get.
 */
using SafetyLog.Model.SystemStatus;
using System.ComponentModel;

namespace Belvevik.LogViewer.View.Property
{
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public class RtInfoPropertyView
  {
    private readonly RtInfo _info;

    public RtInfoPropertyView(RtInfo info)
    {
      _info = info;
    }

    public uint FsoeInstanceCount
    {
      get { return _info.FsoeInstanceCount; }
    }

    public uint FsoeNodeCount
    {
      get { return _info.FsoeNodeCount; }
    }

    public uint FsoePacketSize
    {
      get { return _info.FsoePacketSize; }
    }

    public uint SafetyDataSize
    {
      get { return _info.SafetyDataSize; }
    }

    public uint MaxRtTextSize
    {
      get { return _info.MaxRtTextSize; }
    }

    public uint MaxRtGoSize
    {
      get { return _info.MaxRtGoSize; }
    }

    public uint MaxRtRoSize
    {
      get { return _info.MaxRtRoSize; }
    }

    public uint MaxRtStackSize
    {
      get { return _info.MaxRtStackSize; }
    }

    public uint MaxRtVarsSize
    {
      get { return _info.MaxRtVarsSize; }
    }

    /// <summary>
    /// Joins all nine values in declaration order with "; " separators, and this string is the
    /// collapsed row text in the grid. For values 1 through 9 it gives "1; 2; 3; 4; 5; 6; 7; 8; 9".
    /// </summary>
    public override string ToString()
    {
      return _info.FsoeInstanceCount + "; "
        + _info.FsoeNodeCount + "; "
        + _info.FsoePacketSize + "; "
        + _info.SafetyDataSize + "; "
        + _info.MaxRtTextSize + "; "
        + _info.MaxRtGoSize + "; "
        + _info.MaxRtRoSize + "; "
        + _info.MaxRtStackSize + "; "
        + _info.MaxRtVarsSize;
    }
  }
}
