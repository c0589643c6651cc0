namespace Belvevik.LogViewer.View {
  partial class ProgressView {
    System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing) {
      if(disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressView));
      this._progress = new System.Windows.Forms.ProgressBar();
      this._message = new System.Windows.Forms.Label();
      this._btnCancel = new System.Windows.Forms.Button();
      this.label2 = new System.Windows.Forms.Label();
      this._time = new System.Windows.Forms.Label();
      this._remaining = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this._panel = new System.Windows.Forms.TableLayoutPanel();
      this._panel.SuspendLayout();
      this.SuspendLayout();
      // 
      // _progress
      // 
      resources.ApplyResources(this._progress, "_progress");
      this._progress.Name = "_progress";
      // 
      // _message
      // 
      resources.ApplyResources(this._message, "_message");
      this._message.Name = "_message";
      // 
      // _btnCancel
      // 
      resources.ApplyResources(this._btnCancel, "_btnCancel");
      this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this._btnCancel.Name = "_btnCancel";
      this._btnCancel.UseVisualStyleBackColor = true;
      this._btnCancel.Click += new System.EventHandler(this.Cancel_Click);
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // _time
      // 
      resources.ApplyResources(this._time, "_time");
      this._time.Name = "_time";
      // 
      // _remaining
      // 
      resources.ApplyResources(this._remaining, "_remaining");
      this._remaining.Name = "_remaining";
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // _panel
      // 
      resources.ApplyResources(this._panel, "_panel");
      this._panel.Controls.Add(this.label1, 0, 0);
      this._panel.Controls.Add(this._remaining, 3, 0);
      this._panel.Controls.Add(this._time, 1, 0);
      this._panel.Controls.Add(this.label2, 2, 0);
      this._panel.Name = "_panel";
      // 
      // ProgressView
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.Controls.Add(this._panel);
      this.Controls.Add(this._message);
      this.Controls.Add(this._progress);
      this.Controls.Add(this._btnCancel);
      this.DoubleBuffered = true;
      this.Name = "ProgressView";
      this._panel.ResumeLayout(false);
      this._panel.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    System.Windows.Forms.ProgressBar _progress;
    System.Windows.Forms.Label _message;
    System.Windows.Forms.Button _btnCancel;
    System.Windows.Forms.Label label2;
    System.Windows.Forms.Label _time;
    System.Windows.Forms.Label _remaining;
    System.Windows.Forms.Label label1;
    System.Windows.Forms.TableLayoutPanel _panel;
  }
}
