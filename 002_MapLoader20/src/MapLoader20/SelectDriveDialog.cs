/*
 * Shows a borderless, always-on-top dialog that lists drives for the user to choose from. One
 * inner list control draws the content and holds the chosen drive and the result. The constructor
 * sets the header and hint texts and then adds the drives. Only online drives are added, and every
 * add or remove resizes the form to the list's height plus 5 pixels. On Shown the form is centred
 * over the client control or the primary screen, and closing the form disposes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Prodige.Drawing;
using MapLoader20.UIElements;

namespace MapLoader20
{
    public sealed class SelectDriveDialog : TranslucentForm
    {
        /// <summary>
        /// Used only to centre the dialog when it is shown; may be null.
        /// </summary>
        private System.Windows.Forms.Control _client;
        private System.ComponentModel.Container components;
        private SelectDriveDlg selectDriveDlg1;

        public SelectDriveDialog(System.Windows.Forms.Control client, Drivemanager drives)
        {
            _client = client;
            InitializeComponent();
            this.KeyPress += new KeyPressEventHandler(SelectDriveDialog_KeyPress);
            this.Text = Program.AppTitle;
            // Reading Handle creates the window, so a graphics context for it exists before the
            // header and hint setters that take one are called.
            Graphics g = Graphics.FromHwnd(this.Handle);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            selectDriveDlg1.SetHeaderText(g,Program.GetString("CHOOSEDRIVE"));
            selectDriveDlg1.SetHintText(g,Program.GetString("CHOOSEDRIVENOTE"));
            g.Dispose();
            selectDriveDlg1.SetHeaderDeviceText(Program.GetString("DISKLABEL"));
            selectDriveDlg1.SetHeaderCapacityText(Program.GetString("DISKSIZE"));
            selectDriveDlg1.SetHeaderAvailableText(Program.GetString("DISKMAPSSPACE"));            
            // Must run after InitializeComponent, which creates the inner list control.
            Construct(drives);
        }

        public DriveInfo SelectedDrive { 
            get{ 
                return selectDriveDlg1.SelectedDrive; 
            } 
        }

        private void Construct(Drivemanager drives)
        {
            selectDriveDlg1.ClearDrives();

            // A null manager leaves the list empty.
            if (drives != null)
                foreach (DriveInfo drive in drives)
                    AddDrive(drive);
        }

        private void SelectDriveDialog_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Keys the list does not handle are left unhandled for the form.
            e.Handled = selectDriveDlg1.HandleKey(e.KeyChar);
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

      private void InitializeComponent() {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectDriveDialog));
         this.selectDriveDlg1 = new MapLoader20.UIElements.SelectDriveDlg();
         ((System.ComponentModel.ISupportInitialize)(this.selectDriveDlg1)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
         this.SuspendLayout();
         // 
         // selectDriveDlg1
         // 
         this.selectDriveDlg1.DialogResult = false;
         this.selectDriveDlg1.Parent = this;
         this.selectDriveDlg1.SelectedDrive = null;
         // 
         // SelectDriveDialog
         // 
         this.ClientSize = new System.Drawing.Size(572, 297);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
         this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
         this.Name = "SelectDriveDialog";
         this.Padding = new System.Drawing.Size(0, 0);
         this.Picture = this.selectDriveDlg1;
         this.ShowInTaskbar = false;
         this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
         this.Text = "Map Loader";
         this.TopMost = true;
         this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SelectDriveDialog_FormClosed);
         this.Shown += new System.EventHandler(this.SelectDriveDialog_Shown);
         this.Resize += new System.EventHandler(this.SelectDriveDialog_Resize);
         ((System.ComponentModel.ISupportInitialize)(this.selectDriveDlg1)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
         this.ResumeLayout(false);

      }        

        public void AddDrive(DriveInfo drive)
        {
            if (drive.Drive.is_online())
            {
                selectDriveDlg1.AddDrive(drive);                
                // The form height follows the list: an inner height of 300 gives a form 305 pixels
                // tall.
                Height = (int)selectDriveDlg1.Height + 5;
            }
        }

        public void RemoveDrive(uint id)
        {
            int remaining = selectDriveDlg1.RemoveDrive(id);
            Height = (int)selectDriveDlg1.Height + 5;
            // With fewer than two drives there is nothing to choose, so the first is selected and
            // the dialog closes by itself.
            if (remaining < 2)
            {
                // Один диск или даже ни одного.
                selectDriveDlg1.SelectFirstDrive();
                this.Close();
            }
        }

        public bool GetResult()
        {
            // Starts as false, as set in InitializeComponent.
            return selectDriveDlg1.DialogResult;
        }

        private void SelectDriveDialog_Shown(object sender, System.EventArgs e)
        {
            // The height comes from the list rather than the form, matching the sizing done in
            // AddDrive.
            int height = (int)selectDriveDlg1.Height + 5;
            int x = 0, y = 0;
            if (_client != null)
            {
                int w = _client.Width, h = _client.Height;
                if (!_client.Visible)
                {
                    // A hidden client's size is not used; the primary screen size is taken
                    // instead, still offset by the client's origin.
                    w = SystemInformation.PrimaryMonitorSize.Width;
                    h = SystemInformation.PrimaryMonitorSize.Height;
                }
                // Example: an 800x600 client at (100, 50) and a 572-wide, 305-high dialog give x =
                // 100 + 228/2 = 214 and y = 50 + 295/2 = 197 (integer division).
                x = _client.Bounds.X + (w - Width) / 2;
                y = _client.Bounds.Y + (h - height) / 2;
            }
            else
            {
                x = (SystemInformation.PrimaryMonitorSize.Width - Width) / 2;
                y = (SystemInformation.PrimaryMonitorSize.Height - height) / 2;
            }
            SetBounds(x, y, Width, height);
        }

        private void SelectDriveDialog_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            // The form disposes itself on close, so an instance cannot be shown again.
            this.Dispose();
        }

        private void SelectDriveDialog_Resize(object sender, EventArgs e)
        {
            // Every resize makes the inner picture visible again.
            Picture.Visible = true;
        }
    }
}
