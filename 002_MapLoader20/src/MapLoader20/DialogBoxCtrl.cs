/*
 * A borderless translucent form that shows a DialogBox view as its picture and closes when that
 * view accepts a key press. The constructor lays out the message through the view and sizes the
 * form to fit it. Setting the height raises Resize, which centers the form over the client control
 * and only then reveals the picture. After the form closes, the caller reads the answer with
 * GetResult.
 */
using System;
using System.Windows.Forms;
using System.Drawing;


using MapLoader20.UIElements;
using Prodige.Drawing;

namespace MapLoader20
{
	/// <summary>
	/// Contrôle de boite de dialogue.
	/// </summary>
	public class DialogBoxCtrl : Prodige.Drawing.TranslucentForm
	{
		/// <summary>
		/// Control the dialog is centered over each time the form is resized.
		/// </summary>
		Control	_client = null;
		DialogBox						_dialogBoxView = null;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public DialogBoxCtrl(Control client, string message, string title, string yes_string, string no_string)
		{
			_client = client;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.KeyPress+=new KeyPressEventHandler(DialogBoxCtrl_KeyPress);
			// Hidden until DialogBoxCtrl_Resize has centered the form, so the picture never
			// appears at its initial position.
			this.Picture.Visible = false;

			// Must come after InitializeComponent, because it uses _dialogBoxView and this form's
			// window handle.
			this.SetMessage(message, title, yes_string, no_string);
		}

		void DialogBoxCtrl_KeyPress(object sender, KeyPressEventArgs e)
		{
			// The view's answer is stored in e.Handled; the form closes only when the view took
			// the key, and other keys pass through.
			if( (e.Handled = this._dialogBoxView.HandleKey(e.KeyChar))==true )
				// Si la touche a été gérée -> fermer le formulaire
				Close();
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

		#region accesseurs
		/// <summary>
		/// Reads the view's answer, which is decided by the key that closed the form.
		/// </summary>
		public bool	GetResult () { return this._dialogBoxView.DialogResult; }
		private void	SetMessage (string message, string title, string yes_string, string no_string)
		{
			// The view measures its text with a Graphics tied to this form; it is disposed as soon
			// as the layout is done.
			using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(this.Handle))
				this._dialogBoxView.SetMessage (message, title, yes_string, no_string, g);
			// Height follows the view plus a 5-pixel margin; this change raises Resize, which
			// centers and reveals the dialog.
			this.Height = (int)_dialogBoxView.Height + 5;
		}
		#endregion

		#region Code généré par le Concepteur Windows Form

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this._dialogBoxView = new MapLoader20.UIElements.DialogBox();
			((System.ComponentModel.ISupportInitialize)(this._dialogBoxView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)this).BeginInit();
			this.SuspendLayout();
			// 
			// _dialogBoxView
			// 
			// 
			// DialogBoxCtrl
			// 
			this.ClientSize = new System.Drawing.Size(393, 105);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "DialogBoxCtrl";
			this.Padding = new System.Drawing.Size(0, 0);
			this.Picture = _dialogBoxView;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "DialogBoxCtrl";
			this.Resize += new System.EventHandler(this.DialogBoxCtrl_Resize);
			((System.ComponentModel.ISupportInitialize)(this._dialogBoxView)).EndInit();
			((System.ComponentModel.ISupportInitialize)this).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		#region Evènements

		private void DialogBoxCtrl_Resize (object sender, EventArgs e)
		{
			MessageBox.CenterInClient (this, this._client);
			this.Picture.Visible = true;
		}
		#endregion
	}
}
