/*
 * Shows help text in a borderless, topmost form hosting a HelpMsgBox view, with a "don't show
 * again" check box bound to Prefs.Instance.ShowAtStartup. The view stays hidden until Resize
 * centers the form over the client control and reveals it. Return or Escape closes the form.
 */
using System;

namespace MapLoader20
{
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Drawing.Drawing2D;
	using System.Text;
	using MapLoader20.UIElements;
	using Prodige.Drawing;
	using GraphicsMode = Prodige.Drawing.GraphicsMode;
	using Graphics = System.Drawing.Graphics;


	/// <summary>
	/// Summary description for MessageBox.
	/// </summary>
	public class HelpMessageBox : TranslucentForm
	{
		private Control _client;
		private HelpMsgBox helpMsgBoxView;
		private System.ComponentModel.Container components;

		public HelpMessageBox(Control client, string message)
		{
			_client = client;

			InitializeComponent();
			this.KeyPress += new KeyPressEventHandler(HelpMessageBox_KeyPress);

			Picture.Visible = false;

			// Turns literal backslash-n pairs in the message into real line breaks.
			SetMessage(message.Replace("\\n", "\n"), Program.AppTitle);
			InitCheckbox();
		}

		private void HelpMessageBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			if ( e.KeyChar=='\r' || e.KeyChar==27 ) // Return/Escape
			{
				e.Handled = true;
				Close();
			}
		}

		protected void InitCheckbox()
		{
			// The box is checked when the help should not show at startup, and each click flips
			// the preference and stores it at once.
			helpMsgBoxView.CheckBox.Checked = !Prefs.Instance.ShowAtStartup;

			helpMsgBoxView.CheckBox.SetClickHandler(
				delegate(object sender, InputEventArgs e) { 
					Prefs.Instance.ShowAtStartup = !Prefs.Instance.ShowAtStartup;
					Prefs.Store();
				});
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if ( components != null ) 
				{
					components.Dispose();
					components = null;
				}
			}
			base.Dispose(disposing);
		}

		private void SetMessage(string message, string title)
		{	
			// Reading Handle creates the window handle if needed, and the form height then follows
			// the laid-out view plus 5.
			helpMsgBoxView.SetMessage(Program.GetString("DONOTSHOWAGAIN"), message, title, Graphics.FromHwnd(Handle));
			Height = (int)helpMsgBoxView.Height+5;
		}

		private void InitializeComponent()
		{
			this.helpMsgBoxView = new MapLoader20.UIElements.HelpMsgBox();
			((System.ComponentModel.ISupportInitialize)(this.helpMsgBoxView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// HelpMessageBox
			// 
			this.ClientSize = new System.Drawing.Size(365, 461);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(new System.ComponentModel.ComponentResourceManager(typeof(HelpMessageBox)).GetObject("$this.Icon")));
			this.Name = "HelpMessageBox";
			this.Padding = new System.Drawing.Size(0, 0);
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "MessageBox";
			this.TopMost = true;
			this.Picture = helpMsgBoxView;
			this.Resize += new System.EventHandler(this.MessageBox_Resize);
			((System.ComponentModel.ISupportInitialize)(this.helpMsgBoxView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);

		}

		private void MessageBox_Resize(object sender, System.EventArgs e)
		{
			AppHelpers.CenterInClient(this, _client);
			Picture.Visible = true;
		}
	}
}
