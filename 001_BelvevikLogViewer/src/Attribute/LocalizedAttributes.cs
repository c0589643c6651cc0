/*
 * Replaces the description and display name that component-model descriptors report with resource
 * strings, treating the constructor argument as a resource key that is looked up on each read in
 * the current UI culture.
 */
using System.ComponentModel;

using Belvevik.LogViewer.Properties;

namespace Belvevik.LogViewer.Attribute
{
    internal class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        public LocalizedDescriptionAttribute(string resourceName)
            : base(resourceName)
        {
        }

        public override string Description => Resources.ResourceManager.GetString(DescriptionValue);
    }

    internal class LocalizedDisplayNameAttribute : DisplayNameAttribute
    {
        public LocalizedDisplayNameAttribute(string resourceName)
            : base(resourceName)
        {
        }

        public override string DisplayName => Resources.ResourceManager.GetString(DisplayNameValue);
    }
}
