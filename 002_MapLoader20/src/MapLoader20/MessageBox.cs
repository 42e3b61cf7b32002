/*
 * Shows a borderless, translucent dialog whose drawn view is a MsgBox. The form is sized to the
 * message's height and centered over an owner control, or over the primary monitor when there is
 * none. A 500 ms timer can blink the text. A handled key press only sets a flag, and the form
 * closes on the next window message it processes. The result the MsgBox reports is exposed as
 * Result, which defaults to Cancel.
 */
#region Using directives

using System;
using System.Drawing;
using System.Windows.Forms;
using MapLoader20;
using Lizard.Windows.Skin;
using System.Resources;
using System.ComponentModel;
using Prodige.Drawing;
using MapLoader20.UIElements;

#endregion

namespace MapLoader20
{
    public class MessageBox : TranslucentForm
    {
        public delegate void DelegateClose();
        private UIElements.MsgBox msgBoxView;
        private Control _client;
        private bool _shouldClose;
        private string _title = Program.AppTitle;
        private bool _blinkingText;
        private bool _button_enabled;
        private bool msgVisible = true;
        private System.Windows.Forms.Timer timerBlink;
        private System.ComponentModel.IContainer components;

        public DialogResult Result
        {
            // Before any key is handled, this returns Cancel, the value set in
            // InitializeComponent.
            get { return msgBoxView.Result; }
        }

        /// <summary>
        /// Unlike the other constructors, this one does not go through Construct. It uses the
        /// caller's title, never sets Owner or TopMost, and attaches no Tick handler, so the text
        /// never blinks.
        /// </summary>
        public MessageBox(Control client, string message, string title)
        {
            _client = client;
            _title = title;
            this.InitializeComponent();
            this.KeyPress += new KeyPressEventHandler(this.MessageBox_KeyPress);
            this.Picture.Visible = false;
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

        /// <summary>
        /// A client becomes the owner only when it is visible. It must then be a Form, because of
        /// the cast. Otherwise the dialog has no client, is made TopMost, and centers on the
        /// primary monitor.
        /// </summary>
        public void Construct(Control client, string message, bool buttonEnabled, bool blinkingText)
        {
            if (client != null && client.Visible)
            {
                _client = client;
                this.Owner = (Form)client;
            }
            else
            {
                _client = null;
            }

            this.InitializeComponent();
            this.KeyPress += new KeyPressEventHandler(this.MessageBox_KeyPress);
            // The view stays hidden until the first Resize has centered the form, which avoids
            // showing it at its initial location.
            this.Picture.Visible = false;
            this.timerBlink.Tick += new EventHandler(this.timerBlink_Tick);
            _blinkingText = blinkingText;
            _button_enabled = buttonEnabled;
            // Setting the message changes Height, which raises Resize. The Resize handler then
            // centers the form and makes the view visible.
            SetMessage(message, Program.AppTitle, buttonEnabled);
            if (_client == null)
            {
                TopMost = true;
            }

        }

        void MessageBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // The key's Handled flag is set to what the MsgBox reports. The close is deferred to
            // WndProc rather than done inside the key handler.
            if (e.Handled = msgBoxView.HandleKey(e.KeyChar))
            {
                _shouldClose = true;
            }
        }

        void timerBlink_Tick(object sender, EventArgs e)
        {
            if (!_blinkingText)
            {
                return;
            }
            // The current visibility flag is passed in before it is flipped, so successive ticks
            // alternate true, false, true.
            this.msgBoxView.ToggleText(msgVisible);
            msgVisible = !msgVisible;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
                components = null;
            }
            base.Dispose(disposing);
        }

        public void SetMessage(string message)
        {
            using (Graphics g = Graphics.FromHwnd(this.Handle))
                msgBoxView.SetMessage(message, _title, g, _button_enabled);
            // The form's height follows the view's measured height plus 5 pixels. The width stays
            // at its designer value.
            this.Height = (int)msgBoxView.Height + 5;
        }

        private void SetMessage(string message, string title, bool buttonEnabled)
        {
            using (Graphics g = Graphics.FromHwnd(this.Handle))
                msgBoxView.SetMessage(message, title, g, buttonEnabled);
            this.Height = (int)msgBoxView.Height + 5;
        }

        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessageBox));
            this.msgBoxView = new MapLoader20.UIElements.MsgBox();
            this.timerBlink = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.msgBoxView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();

            this.msgBoxView.Result = System.Windows.Forms.DialogResult.Cancel;
            this.timerBlink.Enabled = true;
            this.timerBlink.Interval = 500;
            this.ClientSize = new System.Drawing.Size(365, 146);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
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

        void MessageBox_Resize(object sender, EventArgs e)
        {
            MessageBox.CenterInClient(this, _client);
            this.Picture.Visible = true;
        }


        /// <summary>
        /// Centers the target within the client's bounds. For example, a client at (100,50) sized
        /// 800x600 and a 365x146 target give x = 100+(800-365)/2 = 317 and y = 50+(600-146)/2 =
        /// 277.
        /// </summary>
        public static void CenterInClient(Control target, Control client)
        {

            if (client == null)
            {
                target.Location = new Point((SystemInformation.PrimaryMonitorSize.Width - target.Width) / 2, (SystemInformation.PrimaryMonitorSize.Height - target.Height) / 2);
                return;
            }
            else
            {

                int x, y, w, h;

                x = client.Bounds.X;
                y = client.Bounds.Y;
                w = client.Width;
                h = client.Height;
                // A hidden client keeps its own X and Y but uses the primary monitor's size for
                // centering.
                if (!client.Visible)
                {
                    w = SystemInformation.PrimaryMonitorSize.Width;
                    h = SystemInformation.PrimaryMonitorSize.Height;

                }
                target.Location = new Point(x + (w - target.Width) / 2, y + (h - target.Height) / 2);

            }
        }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {


            // The flag is cleared before Close, so a close requested by a key happens only once.
            if (_shouldClose)
            {
                _shouldClose = false;

                Close();
            }

            base.WndProc(ref m);
        }

        public delegate void SetMessageDelegate(string message);
    }
}
