/*
 * Borderless, topmost dialog that shows a disclaimer in a DisclaimerMsgBox drawing, sizes itself
 * to that drawing and centers over a client control. InitializeComponent must run first because it
 * creates the view that SetMessage and the key handler use. The drawing stays hidden until the
 * first resize has centered the form. A key press closes the form only when the view reports that
 * it handled the key. Afterwards, GetResult returns the view's choice.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Prodige.Drawing;
using MapLoader20.UIElements;

namespace MapLoader20 {
    /// <summary>
    /// Summary description for MessageBox.
    /// </summary>
    public class DisclaimerMessageBox : TranslucentForm {
        private Control _client;
        private MapLoader20.UIElements.DisclaimerMsgBox disclaimerMsgBoxView;

        private System.ComponentModel.Container components = null;

        public DisclaimerMessageBox(Control client, string message) {
            _client = client;

            InitializeComponent();

            KeyPress += new KeyPressEventHandler(DisclaimerMessageBox_KeyPress);
                        
            Picture.Visible = false;

            // don't ask me, how this works, but it works
            SetMessage(message.Replace("\\n", "\n"), Program.GetString("_DISCLAIMER_HEAD"));
        }

        private void DisclaimerMessageBox_KeyPress(object sender, KeyPressEventArgs e) {
             // The view decides which characters count; unhandled keys keep the form open and pass
             // on.
             e.Handled = disclaimerMsgBoxView.HandleKey(e.KeyChar);
             if (e.Handled) Close();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
                components = null;
            }
            base.Dispose(disposing);
        }

        public bool GetResult() {
            // Starts as false, as set in InitializeComponent, until the view changes it.
            return disclaimerMsgBoxView.DialogResult;
        }

        private void SetMessage(string message, string title) {
            // Reading Handle forces the window handle to exist so a Graphics can be made for
            // measuring; the form then takes the view's measured size, plus 5 pixels of height.
            using (Graphics g = Graphics.FromHwnd(Handle))
                disclaimerMsgBoxView.SetMessage(message, title, g);
            Height = (int)disclaimerMsgBoxView.Height + 5;
            Width = (int)disclaimerMsgBoxView.Width;
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DisclaimerMessageBox));
            this.disclaimerMsgBoxView = new DisclaimerMsgBox();
            ((System.ComponentModel.ISupportInitialize)(this.disclaimerMsgBoxView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // disclaimerMsgBoxView
            // 
            this.disclaimerMsgBoxView.DialogResult = false;
            // 
            // DisclaimerMessageBox
            // 
            this.ClientSize = new System.Drawing.Size(437, 461);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "DisclaimerMessageBox";
            this.Padding = new System.Drawing.Size(0, 0);
            this.Picture = this.disclaimerMsgBoxView;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "MessageBox";
            this.TopMost = true;
            this.Resize += new System.EventHandler(this.MessageBox_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.disclaimerMsgBoxView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        private void MessageBox_Resize(object sender, EventArgs e) {
            // Setting the size in SetMessage raises Resize, so the form is centered over _client
            // before the hidden drawing is shown.
            AppHelpers.CenterInClient(this, _client);
            Picture.Visible = true;
        }
    }
}
