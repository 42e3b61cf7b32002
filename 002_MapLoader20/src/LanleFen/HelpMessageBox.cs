/*
 * Shows a borderless, topmost help dialog with a "do not show again" checkbox tied to the
 * ShowAtStartup preference. The message is measured and laid out by the HelpMsgBox view, and the
 * form height is fitted to it. Its Resize handler centres the form over the client control and
 * only then makes the view visible.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Prodige.Drawing;

using LanleFen.UIElements;
using System;

namespace LanleFen
{
	public class HelpMessageBox : TranslucentForm
	{
		private System.Windows.Forms.Control _client;
		private HelpMsgBox helpMsgBoxView;
		private System.ComponentModel.Container components;


		public HelpMessageBox(System.Windows.Forms.Control client, string message)
		{
			_client = client;

			InitializeComponent();
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.HelpMessageBox_KeyPress);

			// Stays hidden until the first Resize has centred the form, so the view is never shown
			// at its old position.
			Picture.Visible = false;

			System.Resources.ResourceManager resourceMgr = new System.Resources.ResourceManager(typeof(AppRes));

			// display text
			SetMessage(message.Replace("\\n","\n"), Program.GetString("APPTITLE"));

			InitCheckbox();		
		}

		private void HelpMessageBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Enter or Escape (27) closes the dialog.
			if (e.KeyChar == '\r' || e.KeyChar == 27)
			{
				e.Handled = true;
				Close();
			}
		}

		protected void InitCheckbox()
		{
			// The checkbox shows the inverse of ShowAtStartup, and each click flips the preference
			// and stores it at once.
			helpMsgBoxView.CheckBox.Checked = !Prefs.Instance.ShowAtStartup;
			helpMsgBoxView.CheckBox.SetClickHandler( (sender, e) => 
			{
				Prefs.Instance.ShowAtStartup = !Prefs.Instance.ShowAtStartup;
				Prefs.Store();
			});
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
					components = null;
				}
			}
			base.Dispose( disposing );
		}

		void SetMessage(string message, string title)
		{
			// A Graphics object from the form handle is passed so the view can measure the text;
			// the using block disposes it.
			using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(this.Handle))
				helpMsgBoxView.SetMessage(Program.GetString("DONOTSHOWAGAIN"), message, title, g);

			// Setting Height here can raise Resize, which re-centres the form and shows the view.
			this.Height = (int) helpMsgBoxView.Height + 5;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.helpMsgBoxView = new UIElements.HelpMsgBox();
			((System.ComponentModel.ISupportInitialize)(this.helpMsgBoxView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// HelpMessageBox
			// 
			this.ClientSize = new System.Drawing.Size(393, 158);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "HelpMessageBox";
			this.Padding = new System.Drawing.Size(0, 0);
			this.Picture = this.helpMsgBoxView;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "MessageBox";
			this.TopMost = true;
			this.Resize += new  System.EventHandler(this.MessageBox_Resize);
			((System.ComponentModel.ISupportInitialize)(this.helpMsgBoxView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void MessageBox_Resize(object sender, EventArgs e)
		{
			CenterInClient(this, _client);
			Picture.Visible = true;
		}

		public static void CenterInClient(System.Windows.Forms.Control target, System.Windows.Forms.Control client)
		{
			int x, y, width, height;
			x = client.Bounds.X;
			y = client.Bounds.Y;
			width = client.Width;
			height = client.Height;
			// When the client is not visible, the primary monitor size is used for the width and
			// height, while its X and Y are still used as the offset.
			if (!client.Visible) 
			{
				// form being located is an Application Form during initialisation
				// must position wrt primary screen
				width = SystemInformation.PrimaryMonitorSize.Width;
				height = SystemInformation.PrimaryMonitorSize.Height;
			}
			// A client at (100,50) sized 800×600 with a 400×200 target gives a location of
			// (300,250).
			target.Location = new Point(x+ (width - target.Width)/2, y +(height - target.Height)/2);	
		}
	}
}
