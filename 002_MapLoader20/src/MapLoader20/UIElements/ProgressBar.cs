/*
 * Two vector-drawn widgets. A progress bar sets the width of its inner rectangle and its label
 * from a clamped percentage. A message box sizes itself around a measured message and records OK
 * or Cancel from its buttons or from the Enter and Escape keys. Each builds its elements and named
 * styles in InitializeComponent, and its constructor then applies the application's configured
 * fonts.
 */
using System.Collections.Generic;
using System.Text;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using System.Drawing;
using System.Windows.Forms;
using MSAPINET;
using System.Drawing.Text;

namespace MapLoader20.UIElements
{
    public class ProgressBar : Prodige.Drawing.Picture
    {
        public ProgressBar() {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            SetProgress( 0.0 );
            percentageText.TextAppearance.FaceName = Program.FontName(Program.MLFonts.MLFONT_LIGHT);
        }

        /// <summary>
        /// Zeroing the fill width hides the bar behind the label; the next SetProgress restores the
        /// width.
        /// </summary>
        public void SetTransferringText(bool on) {
            this.rectangle2.Width = 0;
            if (false == on) {
                this.percentageText.Text = "";
            } else {
                this.percentageText.Text = Program.GetString("TRANSFERRING");
            }
        }

        /// <summary>
        /// The value is clamped to 0..100 before use. The fill spans the outer width minus the
        /// inner inset on both sides. Example: outer width 300 and inset 1 give a 298 track, so 50
        /// percent gives a width of 149.
        /// </summary>
        public void SetProgress( double percent ) {
            _percent = (float)percent;
            if( _percent > 100.0F ) {
                _percent = 100.0F;
            } else
                if( _percent < 0.0F ) {
                    _percent = 0.0F;
                }

            rectangle2.Width = ( rectangle1.Width - 2.0F * rectangle2.Left ) * ( _percent / 100.0F );
            percentageText.Text = AppHelpers.format_double( _percent, 1 ) + " %";
        }

        private void InitializeComponent() {
            this.rectangle1 = new Prodige.Drawing.Rectangle();
            this.rectangle2 = new Prodige.Drawing.Rectangle();
            this.percentageText = new Prodige.Drawing.PointText();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // rectangle1
            // 
            this.rectangle1.CornerRadii = new Prodige.Drawing.Radii(2.5F, 2.5F);
            this.rectangle1.Location = new Prodige.Drawing.Vector(0F, 0F);
            this.rectangle1.Size = new Prodige.Drawing.FSize(300F, 12F);
            this.rectangle1.Style = "progressBarBg";
            // 
            // rectangle2
            // 
            this.rectangle2.CornerRadii = new Prodige.Drawing.Radii(1.5F, 1.5F);
            this.rectangle2.Location = new Prodige.Drawing.Vector(1F, 1F);
            this.rectangle2.Size = new Prodige.Drawing.FSize(130.75F, 10F);
            this.rectangle2.Style = "progressBar";
            // 
            // percentageText
            // 
            this.percentageText.Location = new Prodige.Drawing.Vector(150F, 7F);
            this.percentageText.Text = "0.0 %";
            TextAppearance text_appearance = new TextAppearance(System.Drawing.Color.Black);
            text_appearance.FaceName = "Nokia Standard Light";
            text_appearance.FillVisible = true;
            text_appearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            text_appearance.Size = 9F;
            this.percentageText.TextAppearance = text_appearance;
            // 
            // ProgressBar
            // 
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.rectangle1,
            this.rectangle2,
            this.percentageText});

            Stroke stroke1 = new Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(119)))), ((int)(((byte)(119)))), ((int)(((byte)(119))))));
            stroke1.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            stroke1.Width = 1F;
            Stroke stroke4 = new Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(150)))), ((int)(((byte)(232)))), ((int)(((byte)(115))))));
            stroke4.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            stroke4.Width = 1F;
            LinearGradientFill fill1 = new LinearGradientFill();
            fill1.Angle = 180F;
            fill1.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(150)))), ((int)(((byte)(232)))), ((int)(((byte)(115)))));
            fill1.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(165)))), ((int)(((byte)(28)))));
            this.Styles.Add( new Prodige.Drawing.Styles.Style( "progressBarBg", stroke1, new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(((int)(((byte)(141)))), ((int)(((byte)(141)))), ((int)(((byte)(141)))))), null, null ) );
            this.Styles.Add( new Prodige.Drawing.Styles.Style( "progressBar", stroke4, fill1, null, null ) );
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        private Prodige.Drawing.Rectangle rectangle1;
        private Prodige.Drawing.Rectangle rectangle2;
        private PointText percentageText;
        private float _percent;

    }

    /// <summary>
    /// Result starts as Cancel and changes only through a button click or HandleKey.
    /// </summary>
    public class MsgBox : Picture
    {

        public System.Windows.Forms.DialogResult Result {
            get { return this._dialogResult; }
            set { this._dialogResult = value; }
        }

        /// <summary>
        /// True means the key set a result. Enter sets OK only while the OK button is visible, and
        /// Escape (char 27) sets Cancel only while the close button is visible.
        /// </summary>
        public bool HandleKey(char key)
        {
            switch (key)
            {
                case '\r':
                    if (this.okButton.Visible)
                    {
                        _dialogResult = System.Windows.Forms.DialogResult.OK;
                        return true;
                    }
                break;
                case (char)27:
                    if (this.closeButton1.Visible)
                    {
                        _dialogResult = System.Windows.Forms.DialogResult.Cancel;
                        return true;
                    }
                    break;
            }
            return false;
        }

        private System.Windows.Forms.DialogResult _dialogResult = System.Windows.Forms.DialogResult.Cancel;

        public MsgBox() {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            this.message.TextAppearance.RightToLeft = Program.RightToLeft();
            this.message.TextAppearance.FaceName = Program.FontName(Program.MLFonts.MLFONT_LIGHT);
            Program.SetStyleFont(this.Styles["text_headline"], Program.MLFonts.MLFONT_BOLD);
            Program.SetStyleFont(this.Styles["text"], Program.MLFonts.MLFONT_LIGHT);
            Program.SetStyleFont(this.Styles["mainHeader"], Program.MLFonts.MLFONT_BOLD);
        }

        /// <summary>
        /// Shows the message with an empty title and both buttons hidden.
        /// </summary>
        public void SetMessage( string message_text, Graphics g) {
            SetMessage(message_text, "", g, false);
        }

        /// <summary>
        /// The message is measured wrapped to its width, and its height is set to the measured
        /// height. The OK button is placed 20 units below the text. The background ends 10 units
        /// below the button's bottom when buttons are shown, or 10 below its top when they are
        /// hidden. Example: text at Y 40 with height 60 puts the button at 120, and a box without
        /// buttons gets height 130. An empty measurement skips all relayout.
        /// </summary>
        public void SetMessage( string message_text, string title, Graphics g, bool buttonEnabled ) {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            message.Text = message_text;

            pointText1.Text = title;

            SizeF msg_size = MeasureString( message_text, g, message.TextAppearance, message.Width );
            // Both buttons share one visibility setting, so HandleKey accepts Enter and Escape
            // only when buttons are enabled.
            okButton.Visible = closeButton1.Visible = buttonEnabled;
            if( !msg_size.IsEmpty ) {
                message.Size = new FSize( message.Size.Width, msg_size.Height );
                okButton.Location = new Vector( okButton.Left,
                    message.Location.Y + msg_size.Height + 20.0F );
                if( buttonEnabled ) {
                    background.Height = okButton.Bottom + 10.0F;
                } else {
                    background.Height = okButton.Location.Y + 10.0F;
                }
            }

        }

        public void ToggleText( bool enabled ) {
            message.Visible = enabled;
        }

        /// <summary>
        /// The temporary font and format are disposed after measuring; the width is truncated to an
        /// int for the wrap limit.
        /// </summary>
        public static SizeF MeasureString( string message, Graphics g, TextAppearance ta, float width ) {
            using( Font font = ta.ToFont() )
            using( StringFormat format = new StringFormat( StringFormatFlags.NoClip ) )
                return g.MeasureString( message, font, (int)width, format );
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MsgBox));
            Prodige.Drawing.Styles.TextAppearance textAppearance1 = new Prodige.Drawing.Styles.TextAppearance( System.Drawing.Color.Black );
            Prodige.Drawing.Styles.TextAppearance textAppearance2 = new Prodige.Drawing.Styles.TextAppearance();
            this.background = new Prodige.Drawing.Rectangle();
            this.message = new Prodige.Drawing.Rectangle();
            this.image1 = new Prodige.Drawing.Image();
            this.pointText1 = new Prodige.Drawing.PointText();
            this.okButton = new MsgBoxButton();
            this.closeButton1 = new UIElements.CloseButton();
            this.rectangle1 = new Prodige.Drawing.Rectangle();
            ((System.ComponentModel.ISupportInitialize)(this.okButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.closeButton1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // background
            // 
            this.background.CornerRadii = new Prodige.Drawing.Radii(20F, 20F);
            resources.ApplyResources(this.background, "background");
            this.background.Style = "background";
            // 
            // message
            // 
            this.message.DrawAction = Prodige.Drawing.ShapeDrawAction.Reveal;
            this.message.Enabled = false;
            this.message.Fill = new Prodige.Drawing.Styles.SolidFill( (System.Drawing.Color?)null );
            resources.ApplyResources(this.message, "message");
            resources.ApplyResources(textAppearance1, "textAppearance1");
            textAppearance1.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            textAppearance1.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.message.TextAppearance = textAppearance1;
            // 
            // image1
            // 
            this.image1.ImageData = "NokiaIcon";
            resources.ApplyResources(this.image1, "image1");
            // 
            // pointText1
            // 
            resources.ApplyResources(this.pointText1, "pointText1");
            this.pointText1.Style = "mainHeader";
            textAppearance2.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            textAppearance2.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.pointText1.TextAppearance = textAppearance2;
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.WindowOperation = Prodige.Drawing.WindowOperation.OkClose;
            this.okButton.Click += new Prodige.Drawing.InputEventHandler(this.okButton_Click);
            // 
            // closeButton1
            // 
            resources.ApplyResources(this.closeButton1, "closeButton1");
            this.closeButton1.WindowOperation = Prodige.Drawing.WindowOperation.OkClose;
            this.closeButton1.Click += new Prodige.Drawing.InputEventHandler(this.closeButton1_Click);
            // 
            // rectangle1
            // 
            this.rectangle1.CornerRadii = new Prodige.Drawing.Radii(20F, 20F);
            this.rectangle1.DrawAction = Prodige.Drawing.ShapeDrawAction.Reveal;
            resources.ApplyResources(this.rectangle1, "rectangle1");
            this.rectangle1.Style = "mainHeader";
            this.rectangle1.WindowOperation = Prodige.Drawing.WindowOperation.Move;
            // 
            // MsgBox
            // 
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.background,
            this.rectangle1,
            this.okButton,
            this.message,
            this.image1,
            this.pointText1,
            this.closeButton1});
            this.ImageDataObjects.Add( new Prodige.Drawing.ImageData( "NokiaIcon", ((System.Drawing.Image)(resources.GetObject( "$this.ImageDataObjects" ))) ) );

            Stroke stroke1 = new Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(112)))), ((int)(((byte)(113)))), ((int)(((byte)(107))))));
            stroke1.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
            stroke1.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            stroke1.Width = 1F;

            TextAppearance textAppearance3 = new TextAppearance(System.Drawing.Color.Black);
            resources.ApplyResources(textAppearance3, "textAppearance3");
            textAppearance3.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            textAppearance3.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            TextAppearance textAppearance4 = new TextAppearance(System.Drawing.Color.Black);
            resources.ApplyResources(textAppearance4, "textAppearance4");
            textAppearance4.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            textAppearance4.LeftPadding = 0F;
            textAppearance4.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            Stroke stroke3 = new Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(69)))), ((int)(((byte)(106))))));
            stroke3.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            stroke3.Width = 1F;
            Stroke stroke4 = new Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(179)))), ((int)(((byte)(0)))), ((int)(((byte)(124))))));
            stroke4.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            stroke4.Width = 1F;
            LinearGradientFill fill1 = new LinearGradientFill(Prodige.Drawing.Styles.GradientType.Vertical);
            fill1.Angle = 90F;
            fill1.BlendFocus = 0.36F;
            fill1.BlendFocusScale = 1F;
            fill1.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(229)))), ((int)(((byte)(157)))), ((int)(((byte)(191)))));
            fill1.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(179)))), ((int)(((byte)(0)))), ((int)(((byte)(124)))));
            TextAppearance textAppearance5 = new TextAppearance(System.Drawing.Color.White);
            resources.ApplyResources(textAppearance5, "textAppearance5");
            textAppearance5.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textAppearance5.SizeUnit = System.Drawing.GraphicsUnit.Pixel;
            this.Styles.Add( new Prodige.Drawing.Styles.Style( "background", stroke1, new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(((int)(((byte)(201)))), ((int)(((byte)(201)))), ((int)(((byte)(201)))))), null, null ) );
            this.Styles.Add( new Prodige.Drawing.Styles.Style( "text_headline", null, null, textAppearance3, null ) );
            this.Styles.Add( new Prodige.Drawing.Styles.Style( "text", null, null, textAppearance4, null ) );
            this.Styles.Add( new Prodige.Drawing.Styles.Style( "progressBarBg", stroke3, new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(((int)(((byte)(94)))), ((int)(((byte)(141)))), ((int)(((byte)(167)))))), null, null ) );
            this.Styles.Add( new Prodige.Drawing.Styles.Style( "progressBar", stroke4, fill1, null, null ) );
            this.Styles.Add( new Prodige.Drawing.Styles.Style( "mainHeader", null, new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(165)))), ((int)(((byte)(28)))))), textAppearance5, null ) );
            ((System.ComponentModel.ISupportInitialize)(this.okButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.closeButton1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        private MsgBoxButton okButton;
        private Prodige.Drawing.Rectangle message;
        private Prodige.Drawing.Image image1;
        private PointText pointText1;
        private CloseButton closeButton1;
        private Prodige.Drawing.Rectangle background;
        private Prodige.Drawing.Rectangle rectangle1;

        private void closeButton1_Click(object sender, InputEventArgs e)
        {
            _dialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        private void okButton_Click(object sender, InputEventArgs e)
        {
            _dialogResult = System.Windows.Forms.DialogResult.OK;
        }
    }
}
