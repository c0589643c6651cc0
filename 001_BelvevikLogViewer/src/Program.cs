/*
 * Starts the application by applying an optional saved UI language, then running the main form
 * built by Helper.CreateModel.
 */
namespace Belvevik.LogViewer
{
    using System;
    using System.Globalization;
    using System.Threading;
    using System.Windows.Forms;

    internal static class Program
    {
        /// <summary>
        /// Главная точка входа для приложения.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            // Set before the form is created so its localized resources use this culture; an empty
            // setting keeps the default.
            if (!string.IsNullOrEmpty(Properties.Settings.Default.Language))
            {
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(Properties.Settings.Default.Language);
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(Helper.CreateModel());
        }
    }
}
