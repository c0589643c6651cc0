namespace Belvevik.LogViewer.View
{
	partial class EventsGrid
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this._grid = new Belvevik.LogViewer.View.EventListView();
			this.SuspendLayout();
			// 
			// _grid
			// 
			this._grid.AllowColumnReorder = true;
			this._grid.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._grid.CheckBoxes = true;
			this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
			this._grid.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this._grid.GridLines = true;
			this._grid.HideSelection = false;
			this._grid.LabelWrap = false;
			this._grid.Location = new System.Drawing.Point(0, 0);
			this._grid.Name = "_grid";
			this._grid.OwnerDraw = true;
			this._grid.ShowGroups = false;
			this._grid.Size = new System.Drawing.Size(150, 150);
			this._grid.TabIndex = 0;
			this._grid.UseCompatibleStateImageBehavior = false;
			this._grid.View = System.Windows.Forms.View.Details;
			this._grid.VirtualMode = true;
			// 
			// EventsGrid
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._grid);
			this.Name = "EventsGridControl";
			this.ResumeLayout(false);
		}

		#endregion

		private EventListView _grid;
	}
}
