/*
 * Shows one log session as an expandable pair of read-only values.
 */
using SafetyLog.Model.SystemStatus;
using System.ComponentModel;

namespace Belvevik.LogViewer.View.Property
{
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public class SafetySessionPropertyView
  {
    private readonly Session _session;

    public SafetySessionPropertyView(Session session)
    {
      _session = session;
    }

    public uint Id
    {
      get { return _session.SessionId; }
    }

    public uint Begin
    {
      get { return _session.DataBegin; }
    }

    /// <summary>
    /// For example, SessionId 3 with DataBegin 4096 gives "3 =&gt; 4096".
    /// </summary>
    public override string ToString()
    {
      return string.Format("{0} => {1}", _session.SessionId, _session.DataBegin);
    }
  }
}
