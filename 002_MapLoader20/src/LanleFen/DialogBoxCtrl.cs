/**********************************************
 * Description: 
 * This class is used to be the user interface for the DialogBox control.
 * Purpose:
 * This form loads the controls that calls the DialogBox class.
  *********************************************/

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Prodige.Drawing;
using System.Resources;

namespace LanleFen
{
	/// <summary>
	/// A borderless translucent form that shows a DialogBox drawing as its picture, sizes itself to
	/// the drawn message, and positions itself against the client control. InitializeComponent must
	/// run first, because it creates _dialogBoxView, which SetMessage then measures with a Graphics
	/// taken from the form's handle. The picture stays hidden until the first Resize has placed the
	/// form. A key that the view reports as handled closes the form, and GetResult then reads the
	/// view's DialogResult.
	/// </summary>
	public class DialogBoxCtrl : Prodige.Drawing.TranslucentForm
	{
		private System.Windows.Forms.Control _client;
		private UIElements.DialogBox _dialogBoxView;
		private System.ComponentModel.Container components;

		public DialogBoxCtrl(System.Windows.Forms.Control client, string message, string title, string yes_string, string no_string)
		{
			_client=client;
			InitializeComponent();
			this.KeyPress+=new KeyPressEventHandler(DialogBoxCtrl_KeyPress);
			this.Picture.Visible=false;//hide till we center it in the resize event

			// Setting the message changes Height, which can raise Resize. That is why the Resize
			// handler is already hooked up by this point.
			SetMessage(message,title,yes_string, no_string);
		}

		private void DialogBoxCtrl_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e) {
			// The assignment stores the view's answer in e.Handled. The form closes only when that
			// answer is true, and other keys leave it open.
			if(e.Handled=_dialogBoxView.HandleKey(e.KeyChar)) {
				Close();
			}
		}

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

		public bool GetResult()
		{
			return _dialogBoxView.DialogResult;
		}

		/// <summary>
		/// calls the DialogBox class and sets its message properties.
		/// </summary>
		private void SetMessage(string message, string title, string yes_string, string no_string)
		{
			// The Graphics is used only for text measurement and is disposed before the height is
			// applied. Reading Handle forces the window handle to be created here.
			using (Graphics g = Graphics.FromHwnd(Handle))
				_dialogBoxView.SetMessage(message,title,yes_string,no_string,g);
			// The 5 pixels are added on top of the view's measured height. For example, a view
			// height of 100.4 gives a Height of 105.
			Height=(int)_dialogBoxView.Height + 5;
		}

		#region Component Designer generated code
		private void InitializeComponent() 
		{
			_dialogBoxView = new LanleFen.UIElements.DialogBox();
			((System.ComponentModel.ISupportInitialize)(this._dialogBoxView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// DialogBoxCtrl
			// 
			this.ClientSize = new System.Drawing.Size(393, 105);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "DialogBoxCtrl";
			this.Padding = new System.Drawing.Size(0, 0);
			this.Picture = this._dialogBoxView;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "DialogBoxCtrl";
			this.Resize += new System.EventHandler(this.DialogBoxCtrl_Resize);
			((System.ComponentModel.ISupportInitialize)(this._dialogBoxView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		#region Message box control extensions for ML2
		private void DialogBoxCtrl_Resize(object sender, EventArgs e)
		{
			// The form is placed relative to _client on every resize. Only after that is the
			// picture hidden in the constructor shown.
			MessageBox.CenterInClient(this, _client);
			Picture.Visible=true;
		}
		#endregion
	}
}
