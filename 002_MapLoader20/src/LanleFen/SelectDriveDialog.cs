/*
 * Builds the drive-picking form. Both constructors go through Construct, which stores the client
 * control, builds the embedded drive list, sets its localized headers and adds any given drives.
 * Key presses are passed on to that list.
 */
using System.Text;
using Prodige.Drawing;
using System.Windows.Forms;
using LanleFen.UIElements.MessageBox;
using System.Drawing;

namespace LanleFen
{
    public partial class SelectDriveDialog : TranslucentForm
    {
        /// <summary>
        /// Read by the Shown handler; when it is null or hidden, the form is made topmost.
        /// </summary>
        private Control _client = null;

        public SelectDriveDialog(Control client)
        {
            Construct(client, null);
        }
        public SelectDriveDialog(Control client, MLAPI.DriveInfo[] drives)
        {
            Construct(client, drives);

        }

        public void Construct(Control client, MLAPI.DriveInfo[] drives)
        {
            _client = client;
            // Must run first so that selectDriveDlg1 exists before the setters below use it.
            this.InitializeComponent();
            KeyPress += new KeyPressEventHandler(SelectDriveDialog_KeyPress);
            using (Graphics g = Graphics.FromHwnd(this.Handle))
            {
                selectDriveDlg1.SetHeaderText(g, Program.GetString("CHOOSEDRIVE"));
                selectDriveDlg1.SetHintText(g, Program.GetString("CHOOSEDRIVENOTE"));
            }
            selectDriveDlg1.SetHeaderDeviceText(Program.GetString("DISKLABEL"));
            selectDriveDlg1.SetHeaderCapacityText(Program.GetString("DISKSIZE"));
            selectDriveDlg1.SetHeaderAvailableText(Program.GetString("DISKMAPSSPACE"));
          
            // A null array leaves the list empty; drives can still be added later through
            // AddDrive.
            if (drives != null)
            {
                foreach (MLAPI.DriveInfo drive in drives)
                {
                    AddDrive(drive);
                }
            }
        }

        private void SelectDriveDialog_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The key counts as handled only when the embedded list reports that it used it.
            e.Handled = selectDriveDlg1.HandleKey(e.KeyChar);
        }
    }
}
