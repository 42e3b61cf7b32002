using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Prodige.Drawing;
using LanleFen.UIElements.MessageBox;

namespace LanleFen
{
	partial class SelectDriveDialog
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
				components = null;
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectDriveDialog));
            this.selectDriveDlg1 = new LanleFen.UIElements.MessageBox.SelectDriveDlg();
            ((System.ComponentModel.ISupportInitialize)(this.selectDriveDlg1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // selectDriveDlg1
            // 
            this.selectDriveDlg1.Parent = this;
            this.selectDriveDlg1.SelectedIndex = -1;
            // 
            // SelectDriveDialog
            // 
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(501, 297);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SelectDriveDialog";
            this.Padding = new System.Drawing.Size(0, 0);
            this.Picture = this.selectDriveDlg1;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Map Loader";
            this.Shown += new System.EventHandler(this.SelectDriveDialog_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.selectDriveDlg1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

		}

		#endregion

        private LanleFen.UIElements.MessageBox.SelectDriveDlg selectDriveDlg1;

        public void AddDrive(MLAPI.DriveInfo drive)
        {
            this.selectDriveDlg1.AddDrive(drive);
        }

        public int SelectedIndex
        {
            get { return this.selectDriveDlg1.SelectedIndex; }
            set { this.selectDriveDlg1.SelectedIndex = value; }
        }

        public bool GetResult()
        {
            return this.selectDriveDlg1.DialogResult;
        }
        private void SelectDriveDialog_Shown(object sender, EventArgs e)
        {
            MessageBox.CenterInClient(this, _client);
            if (_client == null || !_client.Visible)
                TopMost = true;
        }
	}
}
