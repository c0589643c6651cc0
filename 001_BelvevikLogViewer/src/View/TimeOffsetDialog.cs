using Belvevik.LogViewer.Model;
using System;
using System.Windows.Forms;

namespace Belvevik.LogViewer.View {
    /// <summary>
    /// Элемент выбора сдвига времени для диапазона даты
    /// </summary>
    public partial class TimeOffsetDialog : Form {
        /// <summary>
        /// Конструктор, получает и редактирует сдвиг времени offset
        /// </summary>
        /// <param name="offset">Время сдвига</param>
        public TimeOffsetDialog(TimeOffset offset) {
            InitializeComponent();
            // The grid edits the offset through this wrapper. The caller reads the result back
            // from TimeOffset after the dialog closes.
            _prop.SelectedObject = new TimeOffsetProperties { TimeOffset = offset };
        }
        /// <summary>
        /// Возвращает время сдвига, при положительно ответе Ок
        /// </summary>
        public TimeOffset TimeOffset => ((TimeOffsetProperties) _prop.SelectedObject).TimeOffset;

        /// <summary>
        /// Replaces the wrapper with one holding TimeOffset.Empty; the caller still decides whether
        /// to take it.
        /// </summary>
        void Clear_Click(object sender, EventArgs e) => _prop.SelectedObject = new TimeOffsetProperties { TimeOffset = TimeOffset.Empty };
    }
}
