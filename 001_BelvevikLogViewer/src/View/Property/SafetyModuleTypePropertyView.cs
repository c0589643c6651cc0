using System.Collections.Generic;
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
			get => Text(_safety.ModuleId);
			// The value must match a module's text exactly, or First throws
			// InvalidOperationException.
			set => _safety.ModuleId = SafetyFileSystem.Modules.First(m => Text(m) == value);
		}

		/// <summary>
		/// The module's name followed by its key, e.g. key 26 renders "(0x001A)"; the grid lists and
		/// reads back modules in this form.
		/// </summary>
		public static string Text(KeyValuePair<long, string> module) => $"{module.Value} (0x{module.Key:X4})";
	}
}
