/*
 * Holds a composite format string and applies it to one value, so a format such as "{0} ms" turns
 * 5 into "5 ms".
 */
using System;

namespace Belvevik.LogViewer.Attribute
{
    public sealed class FormatAttribute : System.Attribute
    {
        #region ■Private

        private readonly string _format;

        #endregion

        #region ■Public

        public FormatAttribute(string format)
        {
            _format = format;
        }

        public string ToString(object value)
        {
            return string.Format(_format, value);
        }

        #endregion
    }
}
