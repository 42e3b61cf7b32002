/*
 * Shows an 18 by 18 icon for a device connection type. InitializeComponent creates the single
 * image element and registers six named bitmaps from the resources. SetConnectionType then points
 * that element at one bitmap by name, so it must run after InitializeComponent has created the
 * element.
 */
namespace MapLoader20.UIElements
{
    using MSAPINET;
    using Prodige.Drawing;
    using System.ComponentModel;
    using System.Drawing;

    public class DriveTypeIcon : Picture
    {
        private Prodige.Drawing.Image image1;
        private int _connection_type;

        public DriveTypeIcon()
        {
            this.InitializeComponent();
            this._connection_type = (int)ConnectionType.UNKNOWN;
            this.image1.ImageData = "NokiaIcon";
        }

        public DriveTypeIcon(int connection_type)
        {
            // InitializeComponent must come first because it creates image1, which
            // SetConnectionType writes to.
            this.InitializeComponent();
            this.SetConnectionType(connection_type);
        }

        protected override bool SetBoundsCore(FRectangle newBounds, BoundsChanges changes)
        {
            return base.SetBoundsCore(newBounds, changes);
        }

        public void SetConnectionType(int connection_type)
        {
            this._connection_type = connection_type;
            switch ((ConnectionType)this._connection_type)
            {
                case ConnectionType.FS_USB:
                    this.image1.ImageData = "USB";
                    return;

                case ConnectionType.PCS_USB:
                    this.image1.ImageData = "PCS_USB";
                    return;

                case ConnectionType.PCS_BT:
                    this.image1.ImageData = "PCS_BT";
                    return;

                case ConnectionType.PCS_IRDA:
                    this.image1.ImageData = "PCS_IR";
                    return;

                case ConnectionType.PCS_SERIAL:
                    this.image1.ImageData = "PCS_SERIAL";
                    return;
            }
            // Reached by any value not matched above, including UNKNOWN or an int with no enum
            // member; the fallback name is shown.
            this.image1.ImageData = "NokiaIcon";
        }

        /// <summary>
        /// The names registered here must match the strings SetConnectionType assigns; an
        /// unregistered name would have no image behind it.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DriveTypeIcon));
            this.image1 = new Prodige.Drawing.Image();
            ((ISupportInitialize) this).BeginInit();
            this.image1.ImageData = "NokiaIcon";
            this.image1.Location = new Vector(0f, 0f);
            this.image1.Size = new FSize(18f, 18f);
            this.image1.TransformationReference = new TransformationReference(TransformationReferenceType.TopLeft);
            base.Elements.AddRange(new Element[] { this.image1 });
            base.ImageDataObjects.Add(new ImageData("USB", (System.Drawing.Image) resources.GetObject("$this.ImageDataObjects")));
            base.ImageDataObjects.Add(new ImageData("NokiaIcon", (System.Drawing.Image) resources.GetObject("$this.ImageDataObjects1")));
            base.ImageDataObjects.Add(new ImageData("PCS_USB", (System.Drawing.Image) resources.GetObject("$this.ImageDataObjects2")));
            base.ImageDataObjects.Add(new ImageData("PCS_SERIAL", (System.Drawing.Image) resources.GetObject("$this.ImageDataObjects3")));
            base.ImageDataObjects.Add(new ImageData("PCS_IR", (System.Drawing.Image) resources.GetObject("$this.ImageDataObjects4")));
            base.ImageDataObjects.Add(new ImageData("PCS_BT", (System.Drawing.Image) resources.GetObject("$this.ImageDataObjects5")));
            ((ISupportInitialize) this).EndInit();
        }
    }
}
