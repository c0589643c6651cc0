using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace Belvevik.LogViewer.View {
  /// <summary>
  /// Элемент, который отображает прогресс выполнения некой задачи
  /// </summary>
  public partial class ProgressView : UserControl {
    /// <summary>
    /// A Windows Forms timer raises Tick on the UI thread, so Progress_Tick can set control
    /// properties directly.
    /// </summary>
    readonly System.Windows.Forms.Timer _progressTimer;
    int _curValue = 0;
    int _maxValue = 100;
    bool _canceled = false;
    DateTime _start;
    bool _running;

    internal ProgressView() {
      _progressTimer = new System.Windows.Forms.Timer() { Enabled = false };
      _progressTimer.Tick += Progress_Tick;

      InitializeComponent();
    }

    /// <summary>
    /// возвращает true если нажата копка отмены операции
    /// </summary>
    public bool Canceled => _canceled;

    void Progress_Tick(object sender, EventArgs e) {
      // Uses the same lock as IncMaximum and IncValue, so the maximum and value are read as one
      // consistent pair.
      lock (this) {
        try {
          // Maximum is set before Value, so a value that fits the grown maximum is accepted. Any
          // exception is shown to the user rather than thrown.
          _progress.Maximum = _maxValue;
          _progress.Value = _curValue;
          float elapsed = (float) (DateTime.Now - _start).TotalSeconds;
          _time.Text = $"{(int) (elapsed + 0.5)} s";
          // Remaining time = elapsed * max / cur - elapsed, and +0.9 rounds it mostly upward. With
          // 10 s elapsed and 25 of 100 done: 10*100/25 - 10 = 30 s. The field stays empty until
          // there is progress, which avoids a division by zero.
          _remaining.Text = _curValue <= 0 ? "" : $"{(int) (elapsed * _maxValue / _curValue - elapsed + 0.9)} s";
        } catch(Exception ex) { Helper.ShowException(ex); }
      }
    }

    /// <summary>
    /// Увеличивает макcимум индикатора выполнения работ
    /// </summary>
    /// <param name="val">На какое соличество увеличивать</param>
    /// <returns>Возвращает кол-во на которое увеличивали прогресс бар</returns>
    public int IncMaximum(int val) {
      // May be called from worker threads; the lock keeps the update from racing the timer's read.
      lock (this) _maxValue += val;
      return val;
    }

    /// <summary>
    /// Увеличивает значение индикатора выполнения работ
    /// </summary>
    /// <param name="val">На какое соличество увеличивать</param>
    /// <returns>Возвращает кол-во на которое увеличивали прогресс бар</returns>
    public int IncValue(int val) {
      lock (this) _curValue += val;
      return val;
    }

    /// <summary>
    /// Pulls focus back whenever it leaves, so keyboard input stays on the box. base.OnLeave is not
    /// called, so Leave handlers never run.
    /// </summary>
    protected override void OnLeave(EventArgs e) => this.Focus();

    void Begin(ProgressBarStyle style, string info, bool canceling, int interval) {
      lock (this) {
        // Closes any running operation first (logged, siblings re-enabled) before a new one
        // begins.
        End(null, null);
        // Requires a Parent. Disables every sibling so only this box takes input.
        foreach(Control control in this.Parent.Controls) {
          if(control != this) control.Enabled = false;
        }
        _canceled = false;
        _btnCancel.Enabled = canceling;
        _message.Text = info;
        _progress.Style = style;
        _progressTimer.Interval = interval;
        // Marquee animates on its own, so it gets no timer and no time panel.
        if(style != ProgressBarStyle.Marquee) {
          _progressTimer.Enabled = true;
          _panel.Visible = true;
        }
        Rectangle pos = this.Parent.Bounds;
        // Centres the box in the parent, clamped to 0 when the parent is smaller.
        this.SetBounds(Math.Max((pos.Width - this.Width) / 2, 0), Math.Max((pos.Height - this.Height) / 2, 0),
            this.Width, this.Height);
        this.Enabled = true;
        this.Visible = _running = true;
        this.BringToFront();
        _start = DateTime.Now;
      }
      // Draws the initial state at once instead of waiting for the first tick.
      Progress_Tick(_progressTimer, EventArgs.Empty);
    }

    /// <summary>
    /// Старт долгой операции
    /// </summary>
    /// <param name="style">Стиль индикатора</param>
    /// <param name="max">Максимальное значение выполнение операции</param>
    /// <param name="info">Текст информирующий о процесе операции</param>
    /// <param name="canceling">Признак того что есть возможность прервать выполнение операции</param>
    /// <param name="interval">Частота обновления текущего кол-ва выполенной операции</param>
    public void Start(ProgressBarStyle style, int max, string info, bool canceling, int interval = 100) {
      // Reset before marshalling to the UI thread, so the first tick never sees the old values.
      _curValue = 0;
      _maxValue = max;
      if(this.InvokeRequired)
        this.Invoke(new Action<ProgressBarStyle, string, bool, int>(Begin), style, info, canceling, interval);
      else
        Begin(style, info, canceling, interval);
    }

    void End(Action<object> act, object param) {
      if(_running) {
        // Elapsed time is taken before teardown and logged together with the message.
        TimeSpan elapsed = DateTime.Now - _start;
        _progressTimer.Enabled = _running = false;
        _panel.Visible = false;
        this.Visible = false;
        this.Enabled = false;
        foreach(Control control in this.Parent.Controls) {
          if(control != this) control.Enabled = true;
        }
        if(_progress.Style == ProgressBarStyle.Marquee)
          _progress.Style = ProgressBarStyle.Continuous;
        Progress_Tick(_progressTimer, EventArgs.Empty);
        Helper.MainLogAdd($"{_message.Text} ({elapsed.TotalSeconds}s)");
      }
      // The action runs even when no operation was running.
      if(act != null)
        act(param);

    }
    /// <summary>
    /// Конец выполнение долгой операции
    /// </summary>
    /// <param name="act">Действия, которое будет выполнено после окончания долго операции</param>
    /// <param name="param">Параметры переедаваемые при выполнение действий</param>
    public void Stop(Action<object> act = null, object param = null) {
      // Invoke is synchronous, so Stop returns only after End and the action have finished.
      if(this.InvokeRequired)
        this.Invoke(new Action<Action<object>, object>(End), act, param);
      else End(act, param);
    }

    void Cancel_Click(object sender, EventArgs e) {
      // Only sets the flag; the worker has to poll Canceled.
      _canceled = true;
    }
  }
}
