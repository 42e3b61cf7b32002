/*
 * Dialog caption bar with a rounded header, icon, title text and close button, laid out through a
 * LayoutBuilder. Anchors set in the constructor make the header stretch with the width, keep the
 * icon and title at the top-left and keep the close button at a fixed distance from the right
 * edge. Setting Caption shortens the title one character at a time until its measured pixel width
 * fits before the close button, then marks the cut with dots.
 */
using System;
using Prodige.Drawing;

namespace MapLoader20.UIElements {

    public class MsgBoxCaption : Picture {

        private Prodige.Drawing.Image image1;
        private Prodige.Drawing.PointText pointText1;
        private CloseButton closeButton1;
        private Prodige.Drawing.Rectangle rectangle1;
        private LayoutBuilder _layoutBuilder;

        #region Windows Form Designer generated code

        public MsgBoxCaption() {
            InitializeComponent();
            // Anchors are assigned after InitializeComponent creates the elements and before the
            // LayoutBuilder is created.
            rectangle1.Tag = new LayoutAnchor(true, true, true, false);
            image1.Tag = new LayoutAnchor(true, true, false, false);
            pointText1.Tag = new LayoutAnchor(true, true, false, false);
            closeButton1.Tag = new LayoutAnchor(false, true, true, false);

            _layoutBuilder = new LayoutBuilder(this);
        }

        override protected FRectangle GetBoundsCore() {
            // The base bounds are used until the builder holds a non-empty rectangle.
            if (_layoutBuilder.Bounds.IsEmpty) {
                return base.GetBoundsCore();
            }
            else {
                return _layoutBuilder.Bounds;
            }
        }

        protected override bool SetBoundsCore(FRectangle newBounds, BoundsChanges changes) {
            return _layoutBuilder.SetBoundsCore(newBounds, changes);
        }

        public string Caption {
            // Returns the possibly shortened text that is shown, not the string that was assigned.
            get { return pointText1.Text; }
            set {
                SetCaption(value);
            }
        }

        private void SetCaption(string caption) {
            String captionVal = caption;
            int MAX_BUTTON_PADDING = 2;
            // If the text starts at 32 and the close button at 336.064, the limit is (int)302.064
            // = 302 pixels.
            int textMaxWidth = (int)(closeButton1.Left - pointText1.Left - MAX_BUTTON_PADDING);

            pointText1.Text = captionVal;
            System.Drawing.Rectangle tempBounds = pointText1.GetTextPixelBounds();

            // Each pass drops the last character and measures the text again; an empty string ends
            // the loop even if it is still too wide.
            while (captionVal.Length > 0) {
                if (textMaxWidth >= tempBounds.Width) {
                    break;
                }
                captionVal = captionVal.Remove(captionVal.Length - 1, 1);
                pointText1.Text = captionVal;
                tempBounds = pointText1.GetTextPixelBounds();
            }
            if (captionVal.Length < caption.Length) {
                // When the text was cut, up to three more characters are replaced with the same
                // number of dots, for example "Settin" becomes "Set...", and a two-character
                // remainder becomes "..".
                int templen = Math.Min(3, captionVal.Length); // leave space for "..."
                captionVal = captionVal.Remove(captionVal.Length - templen, templen);

                for (int i = 0; i < templen; i++) {
                    captionVal += '.';
                }
            }
            pointText1.Text = captionVal;
        }

        public CloseButton CloseButton {
            get { return closeButton1; }
        }

        
        private void InitializeComponent() {
            Prodige.Drawing.Styles.TextAppearance textappearance1 = new Prodige.Drawing.Styles.TextAppearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MapLoader20.UIElements.MsgBoxCaption));
            Prodige.Drawing.Styles.TextAppearance textappearance2 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
            this.rectangle1 = new Prodige.Drawing.Rectangle();
            this.pointText1 = new Prodige.Drawing.PointText();
            this.closeButton1 = new MapLoader20.UIElements.CloseButton();
            this.image1 = new Prodige.Drawing.Image();
            ((System.ComponentModel.ISupportInitialize)(this.closeButton1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // rectangle1
            // 
            this.rectangle1.CornerRadii = new Prodige.Drawing.Radii(20F, 20F);
            this.rectangle1.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            this.rectangle1.Location = new Prodige.Drawing.Vector(1F, 1F);
            this.rectangle1.Size = new Prodige.Drawing.FSize(362F, 37F);
            this.rectangle1.Style = "mainHeader";
            this.rectangle1.WindowOperation = Prodige.Drawing.WindowOperation.Draggable;
            // 
            // pointText1
            // 
            this.pointText1.Location = new Prodige.Drawing.Vector(32F, 20F);
            this.pointText1.Style = "mainHeader";
            this.pointText1.Text = "Nokia Map Loader";
            textappearance1.FaceName = "Nokia Standard Multiscript";
            textappearance1.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            textappearance1.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textappearance1.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            this.pointText1.TextAppearance = textappearance1;
            // 
            // closeButton1
            // 
            this.closeButton1.Location = new Prodige.Drawing.Vector(336.064F, 9.431999F);
            this.closeButton1.WindowOperation = Prodige.Drawing.WindowOperation.Close;
            
            // 
            // image1
            // 
            this.image1.ImageData = "NokiaIcon";
            this.image1.Location = new Prodige.Drawing.Vector(10F, 11F);
            this.image1.Size = new Prodige.Drawing.FSize(16F, 16F);
            // 
            // MsgBoxCaption
            // 
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.rectangle1,
            this.image1,
            this.pointText1,
            this.closeButton1});
            this.ImageDataObjects.Add(new Prodige.Drawing.ImageData("NokiaIcon", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects")))));
            textappearance2.FaceName = "Nokia Standard Multiscript";
            textappearance2.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textappearance2.Size = 15F;
            textappearance2.SizeUnit = System.Drawing.GraphicsUnit.Pixel;
            this.Styles.Add(new Prodige.Drawing.Styles.Style("mainHeader", null, new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(165)))), ((int)(((byte)(28)))))), textappearance2, null));
            
            ((System.ComponentModel.ISupportInitialize)(this.closeButton1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion

        public void closeButton1_Click(object sender, Prodige.Drawing.InputEventArgs e ) {
            //close button has been clicked
        }
    }
}
