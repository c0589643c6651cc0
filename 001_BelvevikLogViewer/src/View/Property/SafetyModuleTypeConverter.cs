using System.ComponentModel;
using System.Linq;

namespace Belvevik.LogViewer.View.Property
{
	/// <summary>
	/// Restricts the grid to a drop-down of known safety modules, each named as the property reads it
	/// back; typed values outside the list are refused.
	/// </summary>
	public class SafetyModuleTypeConverter : TypeConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new StandardValuesCollection(
				SafetyLog.Model.FileSystem.SafetyFileSystem.Modules.Select(SafetyModuleTypePropertyView.Text).ToArray()
				);
		}
	}
}
