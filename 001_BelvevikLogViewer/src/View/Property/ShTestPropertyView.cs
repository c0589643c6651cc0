/*
 * Wraps one ShTest entry as an expandable node with four read-only uint counters, each read on
 * every get.
 */
using SafetyLog.Model.SystemStatus;
using System.ComponentModel;

namespace Belvevik.LogViewer.View.Property
{
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public class ShTestPropertyView
  {
    private readonly ShTest _status;

    public ShTestPropertyView(ShTest status)
    {
      _status = status;
    }

    public uint UBlockSize
    {
      get { return _status.UBlockSize; }
    }

    public uint UBlockCount
    {
      get { return _status.UBlockCount; }
    }

    public uint UBlockUsed
    {
      get { return _status.UBlockUsed; }
    }

    public uint UBlockCorrupted
    {
      get { return _status.UBlockCorrupted; }
    }

    /// <summary>
    /// Joins the four values with "; ", so 512, 64, 10 and 0 give "512; 64; 10; 0".
    /// </summary>
    public override string ToString()
    {
      return _status.UBlockSize + "; "
        + _status.UBlockCount + "; "
        + _status.UBlockUsed + "; "
        + _status.UBlockCorrupted;
    }
  }
}
