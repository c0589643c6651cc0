using System.ComponentModel;
using System.Linq;
using Belvevik.LogViewer.Model.Event.Safety;
using SafetyLog.Model.FileSystem;

namespace Belvevik.LogViewer.View.Property
{
	/// <summary>
	/// Shown as an expandable nested object in the property grid.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class SafetyModuleTypePropertyView
	{
		private readonly LogSafety _safety;

		public SafetyModuleTypePropertyView(LogSafety safety)
		{
			_safety = safety;
		}

		public string ModuleType
		{
			// Example display: a module with key 26 renders its name followed by "(0x001A)".
			get => $"{_safety.ModuleId.Value} (0x{_safety.ModuleId.Key:X4})";
			// The value must match a module name exactly, or First throws
			// InvalidOperationException.
			set => _safety.ModuleId = SafetyFileSystem.Modules.First(m => m.Value == value);
		}
	}
}
