/*
 * Wraps one WdgRspStat entry as an expandable node; each property drops the Rsp prefix of the
 * field it reads.
 */
using SafetyLog.Model.SystemStatus;
using System.ComponentModel;

namespace Belvevik.LogViewer.View.Property
{
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public class WdgRspStatPropertyView
  {
    private readonly WdgRspStat _status;

    public WdgRspStatPropertyView(WdgRspStat status)
    {
      _status = status;
    }

    public uint TokenErrorCount
    {
      get { return _status.RspTokenErrorCount; }
    }

    public uint SeqErrorCount
    {
      get { return _status.RspSeqErrorCount; }
    }

    public uint TokenEarlyErrorCount
    {
      get { return _status.RspTokenEarlyErrorCount; }
    }

    /// <summary>
    /// For example, counts 1, 0 and 2 give "1; 0; 2".
    /// </summary>
    public override string ToString()
    {
      return _status.RspTokenErrorCount + "; "
        + _status.RspSeqErrorCount + "; "
        + _status.RspTokenEarlyErrorCount;
    }
  }
}
