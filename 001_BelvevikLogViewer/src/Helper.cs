/*
 * Gives the rest of the application static access to a single main form and log model. CreateModel
 * builds both once, and most other members forward to the form's event view, logs view, message
 * text grid, progress indicator and log. Members that use _form need CreateModel to have run
 * first, because _form is null until then.
 */
using Belvevik.LogViewer.Model;
using Belvevik.LogViewer.View;

using System;
using System.Windows.Forms;

namespace Belvevik.LogViewer
{
    public static class Helper
    {
        private static MainForm _form;
        /// <summary>
        /// Колонки сообщений
        /// </summary>
        public static ColumnData[] Columns { get => _form.EventsView.Columns; set => _form.EventsView.Columns = value; }
        /// <summary>
        /// Always passes the value to the logs view. The message text grid shows the event's
        /// SafetyDataProperty, fully expanded, only when the value is a LogEvtProperties whose
        /// first Data entry has a non-empty string key; in every other case the grid is cleared.
        /// </summary>
        public static object PropertyObject
        {
            set
            {
                _form.LogsView.PropertyObject = value;
                if (!(value is LogEvtProperties evt))
                {
                    _form.MsgTextGrid.SelectedObject = null;
                    return;
                }

                if (string.IsNullOrEmpty(evt.SafetyDataProperty?.Data?[0].Key as string))
                {
                    _form.MsgTextGrid.SelectedObject = null;
                    return;
                }

                _form.MsgTextGrid.SelectedObject = evt.SafetyDataProperty;
                _form.MsgTextGrid.ExpandAllGridItems();
            }
        }
        public static LogModel LogModel { get; private set; }
        public static bool ProgressCanceled => _form.Progress.Canceled;

        public static Form CreateModel()
        {
            // A second call returns the existing form instead of creating another model and form.
            if (LogModel != null) return _form;
            LogModel = new LogModel();
            _form = new MainForm();
            return _form;
        }
        public static void UpdateTabColumns() => _form.EventsView.UpdateTabColumns();
        public static void ShowException(Exception exception)
        {
            // Adds the inner exception's full text on a new line only when there is one.
            var innerException = exception.InnerException == null ? string.Empty : $"\n{exception.InnerException}";
            MessageBox.Show($"{exception.Message}\n{exception.StackTrace}{innerException}", "Exception", MessageBoxButtons.OK,
                MessageBoxIcon.Hand);
        }
        public static int ProgressIncMaximum(int value) => _form.Progress.IncMaximum(value);
        public static int ProgressIncValue(int value) => _form.Progress.IncValue(value);
        public static void ProgressStart(ProgressBarStyle style, int max, string info, bool canceling, int interval = 100) =>
            _form.Progress.Start(style, max, info, canceling, interval);
        public static void ProgressStop(Action<object> act = null, object param = null) => _form.Progress.Stop(act, param);
        public static void MainLogAdd(string value) => _form.LogAdd(value);
        public static event Action<object, bool> SourcesPanelChanged;
        public static void OnSourcesPanelChanged(object sender, bool value) => SourcesPanelChanged?.Invoke(sender, value);
        public static void ShowSourcesPanel(int state) => _form.ShowSourcesPanel(state);
    }
}
