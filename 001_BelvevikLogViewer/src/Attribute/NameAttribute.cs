/*
 * Carries a resource key whose string Name looks up on each read, so EnumTypeConverter gets text
 * for the current UI culture, or null for a missing key.
 */
using System;

using Belvevik.LogViewer.Properties;

namespace Belvevik.LogViewer.Attribute
{
    internal class NameAttribute : System.Attribute
    {
        #region ■Private

        private readonly string _resourceName;

        #endregion

        #region ■Public NameAttribute

        public NameAttribute(string resourceName)
        {
            _resourceName = resourceName;
        }

        public string Name => Resources.ResourceManager.GetString(_resourceName);

        #endregion
    }
}
