/*
 * Concatenates constants into description folder paths, for example ./TypeDescription/Events.
 */
namespace SafetyLog.Service.EventDataParcer
{
	static class Constants
	{
		/// <summary>
		/// Relative, so it resolves against the process's current working directory.
		/// </summary>
		const string DescriptionsPath = "./TypeDescription";
		internal const string EventsDescriptionPath = DescriptionsPath + "/Events";
		internal const string EnumsDescriptionPath = DescriptionsPath + "/Enums";
        internal const string ErrorEnumDescriptionPath = DescriptionsPath + "/Errors";
        internal const string AnyConst = "any";
	}
}
