namespace Belvevik.LogViewer.View {
    partial class TimeOffsetDialog {
        System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TimeOffsetDialog));
            this._prop = new System.Windows.Forms.PropertyGrid();
            this._ok = new System.Windows.Forms.Button();
            this._cancel = new System.Windows.Forms.Button();
            this._clear = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _prop
            // 
            resources.ApplyResources(this._prop, "_prop");
            this._prop.Name = "_prop";
            this._prop.PropertySort = System.Windows.Forms.PropertySort.NoSort;
            this._prop.ToolbarVisible = false;
            // 
            // _ok
            // 
            resources.ApplyResources(this._ok, "_ok");
            this._ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._ok.Name = "_ok";
            this._ok.UseVisualStyleBackColor = true;
            // 
            // _cancel
            // 
            resources.ApplyResources(this._cancel, "_cancel");
            this._cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancel.Name = "_cancel";
            this._cancel.UseVisualStyleBackColor = true;
            // 
            // _clear
            // 
            resources.ApplyResources(this._clear, "_clear");
            this._clear.Name = "_clear";
            this._clear.UseVisualStyleBackColor = true;
            this._clear.Click += new System.EventHandler(this.Clear_Click);
            // 
            // TimeOffsetDialog
            // 
            this.AcceptButton = this._ok;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancel;
            this.ControlBox = false;
            this.Controls.Add(this._clear);
            this.Controls.Add(this._cancel);
            this.Controls.Add(this._ok);
            this.Controls.Add(this._prop);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "TimeOffsetDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }

        System.Windows.Forms.PropertyGrid _prop;
        System.Windows.Forms.Button _ok;
        System.Windows.Forms.Button _cancel;
        System.Windows.Forms.Button _clear;
    }
}
