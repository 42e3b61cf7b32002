/*
 * Shows a borderless dialog, kept out of the taskbar, whose MsgBox view draws the message, title
 * and button. Constructors store the client, build the form, hook key presses and call SetMessage,
 * which sizes the form to fit the view; the Resize this causes centres the form over the client or
 * the primary screen and only then reveals the view. A key the view accepts sets a flag that
 * WndProc turns into Close on the next message. A 500 ms timer flips the text's visibility when
 * blinking is on.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Prodige.Drawing;
using LanleFen.UIElements;

namespace LanleFen
{
	public class MessageBox : TranslucentForm
	{
		public delegate void DelegateClose ();

		/// <summary>
		/// Uses the given title and keeps the client even when it is hidden, but does not make it
		/// the owner or hook the blink tick.
		/// </summary>
		public MessageBox(Control client, string message, string title)
		{
			_client = client;
			InitializeComponent();
			this.KeyPress += new KeyPressEventHandler(MessageBox_KeyPress);

			base.Picture.Visible = false;
			SetMessage(message, title, true);
		}

		public MessageBox(Control client, string message)
		{
			Construct(client, message, true, false);
		}

		public MessageBox(Control client, string message, bool buttonEnabled, bool blinkingText)
		{
			Construct(client, message, buttonEnabled, blinkingText);
		}

		public void Construct(Control client, string message, bool buttonEnabled, bool blinkingText)
		{
			// Only a visible client becomes the owner, and it must then be a Form or the cast
			// throws.
			if (client != null && client.Visible)
			{
				_client = client;
				base.Owner = (Form)client;
			}
			else
			{
				_client = null;
			}

			InitializeComponent();
			this.KeyPress += new KeyPressEventHandler(MessageBox_KeyPress);
			// The view stays hidden until the first Resize has positioned the form.
			base.Picture.Visible = false;
			this.timerBlink.Tick += new EventHandler(timerBlink_Tick);

			this._blinkingText = blinkingText;
			SetMessage(message, Program.GetString("APPTITLE"), buttonEnabled);

			if (_client == null)
			{
				this.TopMost = true;
			}
		}

		private void MessageBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			// The view's answer both marks the key handled and decides whether to close.
			if (e.Handled = this.msgBoxView.HandleKey(e.KeyChar))
			{
				_shouldClose = true;
			}
		}

		private void timerBlink_Tick(object sender, EventArgs e)
		{
			if (!_blinkingText)
				return;

			this.msgBoxView.ToggleText(msgVisible);
			msgVisible = !msgVisible;
		}

		private bool msgVisible = true;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
				components = null;
			}

			base.Dispose(disposing);
		}

		public DialogResult Result
		{
			get
			{
				return this.msgBoxView.Result;
			}
		}

		private void SetMessage(string message, string title, bool buttonEnabled)
		{
			// Reading Handle creates the window so the text can be measured. A view 120 high gives
			// a form 125 high, and that size change raises Resize.
			using (Graphics g = Graphics.FromHwnd(base.Handle))
				this.msgBoxView.SetMessage(message, title, g, buttonEnabled);
			base.Height = (int)this.msgBoxView.Height + 5;
		}

		private MsgBox msgBoxView;
		private Control _client;
		private bool _shouldClose;
		private bool _blinkingText;
		private System.Windows.Forms.Timer timerBlink;
		private IContainer components;

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.msgBoxView = new LanleFen.UIElements.MsgBox();
			this.timerBlink = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.msgBoxView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// timerBlink
			// 
			this.timerBlink.Enabled = true;
			this.timerBlink.Interval = 500;
			// 
			// MessageBox
			// 
			this.ClientSize = new System.Drawing.Size(365, 146);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "MessageBox";
			this.Padding = new System.Drawing.Size(0, 0);
			this.Picture = this.msgBoxView;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "MessageBox";
			this.Resize += new System.EventHandler(this.MessageBox_Resize);
			((System.ComponentModel.ISupportInitialize)(this.msgBoxView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private void MessageBox_Resize(object sender, System.EventArgs e)
		{
			CenterInClient(this, _client);
			Picture.Visible = true;
		}

		public static void CenterInClient(Control target, Control client)
		{
			if (client == null)
			{
				// A 365 by 146 form on a 1920 by 1080 screen lands at (777, 467).
				target.Location = new Point((SystemInformation.PrimaryMonitorSize.Width - target.Width) / 2,
					(SystemInformation.PrimaryMonitorSize.Height - target.Height) / 2);
			}
			else
			{
				System.Drawing.Rectangle bounds = client.Bounds;

				int x = bounds.X;
				int y = client.Bounds.Y;
				int width = client.Width;
				int height = client.Height;

				// A hidden client keeps its origin, but the form is centred over a screen-sized
				// area starting there.
				if (!client.Visible)
				{
					width = SystemInformation.PrimaryMonitorSize.Width;
					height = SystemInformation.PrimaryMonitorSize.Height;
				}

				target.Location = new Point(
					x + ((width - target.Width) / 2),
					y + ((height - target.Height) / 2));
			}
		}

		protected override void WndProc(ref Message m)
		{
			if (_shouldClose)
			{
				_shouldClose = false;
				Close();
			}

			base.WndProc(ref m);
		}
	}


	/// <summary>
	/// Interface for an item that can download.
	/// </summary>
	interface DownloadItem 
	{
		Downloader.DownloadResult Download();
		long SecondsSpentTransferring();
		string GetDescription();
		string GetActionName();
		void Cancel();
		ulong GetDownloadSize();
		ulong BytesDownloaded();
		bool IsTransferring();
		double TransferProgress();
	}
}
