/*
 * Shows a borderless progress window that hosts a ProgressMsgBox view as its Picture and forwards
 * key presses, progress values and the current region to it. The caller supplies a tick handler,
 * which the form's 100 ms timer runs from construction on. The view stays hidden until a Resize
 * centres the form over the client control.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using LanleFen.UIElements;
using Prodige.Drawing;

namespace LanleFen
{
	public class ProgressMessageBox : TranslucentForm
	{
        private System.ComponentModel.IContainer components;
        private Timer timerProgress;
        public ProgressMsgBox progressMsgBoxView;

        private Control _client;

        private void ProgressMessageBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Only keys that the view reports as handled are marked handled, so other keys keep
            // their default processing.
            e.Handled = progressMsgBoxView.HandleKey(e.KeyChar);
        }

        public ProgressMessageBox(Control client, bool showTransferComponents, EventHandler timerTick)
        {
            _client = client;

            InitializeComponent();
            this.KeyPress += new KeyPressEventHandler(this.ProgressMessageBox_KeyPress);
            // The timer is already enabled, so this handler gets ticks as soon as the message loop
            // runs.
            this.timerProgress.Tick += timerTick;

            // The view stays hidden until MessageBox_Resize has centred the form over _client.
            Picture.Visible = false;

            this.progressMsgBoxView.ShowTransferComponents(showTransferComponents);

            // The form is borderless, so its height is the view's height plus a 5-pixel margin. A
            // changed height raises Resize.
            Height = (int)this.progressMsgBoxView.Height + 5;
        }


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
                	components.Dispose();
					components = null;
				}
			}
			base.Dispose( disposing );
		}


        public delegate void DelegateClose();

        public void SetDownloadProgress(double percent, double percent_transfer, long seconds_remaining, bool transfer_mode, bool transfer_tick)
        {
            this.progressMsgBoxView.SetProgress(percent, percent_transfer, seconds_remaining, transfer_mode, transfer_tick);
        }

        public void SetCurrentMap(string action_name, string region_name, int region_index, int region_count)
        {
            this.progressMsgBoxView.SetCurrentRegion(action_name, region_name, region_index, region_count);
        }

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.timerProgress = new System.Windows.Forms.Timer(this.components);
            this.progressMsgBoxView = new LanleFen.UIElements.ProgressMsgBox();
            ((System.ComponentModel.ISupportInitialize)(this.progressMsgBoxView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // timerProgress
            // 
            this.timerProgress.Enabled = true;
            this.timerProgress.Interval = 100;
            // 
            // ProgressMessageBox
            // 
            this.ClientSize = new System.Drawing.Size(393, 188);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ProgressMessageBox";
            this.Padding = new System.Drawing.Size(0, 0);
            this.Picture = this.progressMsgBoxView;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "MessageBox";
            this.Resize += new System.EventHandler(this.MessageBox_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.progressMsgBoxView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

        private void MessageBox_Resize(object sender, System.EventArgs e)
        {
            // Centring again on every resize keeps the form over _client after each height change.
            MessageBox.CenterInClient(this, _client);
            Picture.Visible = true;
        }

        private bool _shouldClose = false;
		protected override void WndProc(ref Message m)
		{
			if (_shouldClose)
			{
				_shouldClose = false;
				this.Close();
			}
			base.WndProc (ref m);
		}
    }
}
