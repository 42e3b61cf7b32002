/*
 * A dialog picture made of a rounded background, a header bar with an icon and a title, a wrapping
 * message rectangle, an OK button and a close button. SetMessage sets the text, measures it with
 * the caller's Graphics, then grows the message, moves the OK button down and resizes the
 * background to fit. Result starts as Cancel and changes through the two click handlers or
 * HandleKey; both buttons also carry the Close window operation.
 */
using Prodige.Drawing;
using Prodige.Drawing.Styles;

namespace LanleFen.UIElements
{
    public class MsgBox : Picture
    {
        private MsgBoxButton okButton;
        private Rectangle message;
        private Path path1;
        private Image image1;
        private PointText pointText1;
        private CloseButton closeButton1;
        private Rectangle background;

        /// <summary>
        /// Result stays Cancel unless OK is clicked or Enter is handled while OK is visible.
        /// </summary>
        private System.Windows.Forms.DialogResult _dialogResult = System.Windows.Forms.DialogResult.Cancel;

        /// <summary>
        /// The result from the dialog that has been shown on the screen.
        /// </summary>
        public System.Windows.Forms.DialogResult Result
        {
            get { return _dialogResult; }
            set { _dialogResult = value; }
        }

        public MsgBox()
        {
            InitializeComponent();

            message.TextAppearance.RightToLeft = Program.RightToLeft();

            #region Chinese (CHS) hack

            //Chinese CHS hack
            message.TextAppearance.FaceName = Program.FontName(Program.MLFonts.MLFont_Light);
            Program.SetStyleFont(Styles["text_headline"], Program.MLFonts.MLFont_Bold);
            Program.SetStyleFont(Styles["text"], Program.MLFonts.MLFont_Light);
            Program.SetStyleFont(Styles["mainHeader"],Program.MLFonts.MLFont_Bold);

            Program.CHS_Hack(Elements);

            #endregion
        }

        /// <summary>
        /// Set message to MsgBoxPop up
        /// </summary>
        public void SetMessage(string message_text, string title,System.Drawing.Graphics g,bool buttonEnabled)
        {
            message.Text = message_text;
            pointText1.Text = title;

            // The text wraps at message.Width, which is 310 from the designer, so the height grows
            // with the number of lines.
            System.Drawing.SizeF size = MeasureString(message_text, g, message.TextAppearance, message.Width);

            // this fixes OK location and button buck out of canvas if string too long
            okButton.Visible = closeButton1.Visible = buttonEnabled;

            // If the measured size is empty, the designer layout is kept as it is.
            if (!size.IsEmpty)
            {
                message.Size = new FSize(message.Size.Width, size.Height);
                // Example: message at Y 55 with a measured height of 36 puts the OK button at Y
                // 111.
                okButton.Location = new Vector(okButton.Left, message.Location.Y + (size.Height) + 20);
                // With buttons, the background ends 10 below the OK button's bottom. Without them,
                // it ends 10 below the hidden button's top, so the button's space is dropped.
                if (buttonEnabled)
                {
                    background.Height = okButton.Bottom + 10;
                }
                else
                {
                    background.Height = okButton.Location.Y + 10;
                }
            }
        }

        public void ToggleText(bool enabled)
        {
            message.Visible = enabled;
        }

        /// <summary>
        /// MeasureString
        /// </summary>
        public static System.Drawing.SizeF MeasureString(string message, System.Drawing.Graphics g, TextAppearance ta, float width)
        {
            // The font and format are disposed once measuring ends, and the width is truncated to
            // an int.
            using (System.Drawing.Font font = ta.ToFont())
            using (System.Drawing.StringFormat format = new System.Drawing.StringFormat(System.Drawing.StringFormatFlags.NoClip))
                return g.MeasureString(message, font, (int)width, format);
        }

        private void closeButton1_Click(object sender, Prodige.Drawing.InputEventArgs e)
        {
            _dialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        private void okButton_Click(object sender, Prodige.Drawing.InputEventArgs e)
        {
            _dialogResult = System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// Enter counts only while OK is visible, and Escape only while the close button is
        /// visible. Any other key returns false and leaves Result unchanged.
        /// </summary>
        public bool HandleKey(char key)
        {
            switch (key)
            {
                case '\r':
                    if (okButton.Visible)
                    {
                        _dialogResult = System.Windows.Forms.DialogResult.OK;
                        return true;
                    }
                    break;
                case '\u001B':
                    if (closeButton1.Visible)
                    {
                        _dialogResult = System.Windows.Forms.DialogResult.Cancel;
                        return true;
                    }
                    break;
            }
            return false;
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            TextAppearance messageTextAppearance = new TextAppearance(System.Drawing.Color.Black);
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MsgBox));
            Stroke backgroundStroke = new Stroke(System.Drawing.Color.FromArgb(112, 113, 107));
            TextAppearance headlineTextAppearance = new TextAppearance(System.Drawing.Color.Black);
            TextAppearance textTextAppearance = new TextAppearance(System.Drawing.Color.Black);
            Stroke progressBarBgStroke = new Stroke(System.Drawing.Color.FromArgb(0, 69, 106));
            Stroke progressBarStroke = new Stroke(System.Drawing.Color.FromArgb(179, 0, 124));
            LinearGradientFill progressBarFill = new LinearGradientFill(GradientType.Triangular);
            LinearGradientFill mainHeaderFill = new LinearGradientFill(GradientType.Triangular);
            TextAppearance mainHeaderTextAppearance = new TextAppearance(System.Drawing.Color.White);
            this.background = new Rectangle();
            this.message = new Rectangle();
            this.path1 = new Path();
            this.image1 = new Image();
            this.pointText1 = new PointText();
            this.okButton = new MsgBoxButton();
            this.closeButton1 = new CloseButton();
            ((System.ComponentModel.ISupportInitialize)(this.okButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.closeButton1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // background
            // 
            this.background.CornerRadii = new Radii(2f, 2f);
            this.background.Location = new Vector(0f, 0f);
            this.background.Size = new FSize(364f, 145f);
            this.background.Style = "background";
            // 
            // message
            // 
            this.message.DrawAction = ShapeDrawAction.Fill;
            this.message.Enabled = false;
            this.message.Fill = new SolidFill(0f);
            this.message.Location = new Vector(27f, 55f);
            this.message.Size = new FSize(310f, 18f);
            this.message.Text = "Message Box text.";
            messageTextAppearance.FaceName = "Nokia Standard Light";
            messageTextAppearance.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            messageTextAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            messageTextAppearance.Size = 11f;
            this.message.TextAppearance = messageTextAppearance;
            // 
            // path1
            // 
            this.path1.DrawAction = ShapeDrawAction.Fill;
            this.path1.PathPoints.AddRange(new PathPoint[] {
                new PathPoint(361.1099f, 0.900004f, PointType.Line),
                new PathPoint(362.209f, 0.9f, PointType.Control1),
                new PathPoint(363.1f, 1.959175f, PointType.Control2),
                new PathPoint(363.1f, 3.265731f),
                new PathPoint(363.1f, 37.9f),
                new PathPoint(0.90003f, 37.9f),
                new PathPoint(0.9f, 3.265735f),
                new PathPoint(0.9f, 1.959177f, PointType.Control1),
                new PathPoint(1.791019f, 0.900004f, PointType.Control2),
                new PathPoint(2.89011f, 0.9f, PointType.Curve, true)});
            this.path1.Style = "mainHeader";
            this.path1.WindowOperation = WindowOperation.Move;
            // 
            // image1
            // 
            this.image1.ImageData = "NokiaIcon";
            this.image1.Location = new Vector(10f, 11f);
            this.image1.Size = new FSize(16f, 16f);
            // 
            // pointText1
            // 
            this.pointText1.Location = new Vector(89.66025f, 20f);
            this.pointText1.Style = "mainHeader";
            this.pointText1.Text = "Nokia Map Loader";
            // 
            // okButton
            // 
            this.okButton.Location = new Vector(162f, 92.5f);
            this.okButton.WindowOperation = WindowOperation.Move | WindowOperation.Close;
            this.okButton.Click += new InputEventHandler(this.okButton_Click);
            // 
            // closeButton1
            // 
            this.closeButton1.Location = new Vector(336.064f, 9.431999f);
            this.closeButton1.WindowOperation = WindowOperation.Move | WindowOperation.Close;
            this.closeButton1.Click += new InputEventHandler(this.closeButton1_Click);
            // 
            // MsgBox
            // 
            this.Elements.AddRange(new Element[] {
                this.background,
                this.okButton,
                this.message,
                this.path1,
                this.image1,
                this.pointText1,
                this.closeButton1});
            this.ImageDataObjects.Add(new ImageData("NokiaIcon", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects")))));
            backgroundStroke.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
            backgroundStroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            backgroundStroke.Width = 1f;
            headlineTextAppearance.FaceName = "Nokia Standard Multiscript";
            headlineTextAppearance.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            headlineTextAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            headlineTextAppearance.Size = 14f;
            textTextAppearance.FaceName = "Nokia Standard Light";
            textTextAppearance.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            textTextAppearance.LeftPadding = 0f;
            textTextAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textTextAppearance.Size = 11f;
            progressBarBgStroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            progressBarBgStroke.Width = 1f;
            progressBarStroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            progressBarStroke.Width = 1f;
            progressBarFill.Angle = 90f;
            progressBarFill.BlendFocus = 0.36f;
            progressBarFill.BlendFocusScale = 1f;
            progressBarFill.EndColor = System.Drawing.Color.FromArgb(229, 157, 191);
            progressBarFill.StartColor = System.Drawing.Color.FromArgb(179, 0, 124);
            mainHeaderFill.EndColor = System.Drawing.Color.FromArgb(90, 90, 80);
            mainHeaderFill.StartColor = System.Drawing.Color.FromArgb(60, 59, 54);
            mainHeaderTextAppearance.FaceName = "Nokia Standard Multiscript";
            mainHeaderTextAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            mainHeaderTextAppearance.Size = 15f;
            mainHeaderTextAppearance.SizeUnit = System.Drawing.GraphicsUnit.Pixel;
            this.Styles.Add(new Style("background", backgroundStroke, new SolidFill(System.Drawing.Color.FromArgb(201, 201, 201)), ((TextAppearance)(null)), ((RenderAppearance)(null))));
            this.Styles.Add(new Style("text_headline", ((Stroke)(null)), ((Fill)(null)), headlineTextAppearance, ((RenderAppearance)(null))));
            this.Styles.Add(new Style("text", ((Stroke)(null)), ((Fill)(null)), textTextAppearance, ((RenderAppearance)(null))));
            this.Styles.Add(new Style("progressBarBg", progressBarBgStroke, new SolidFill(System.Drawing.Color.FromArgb(94, 141, 167)), ((TextAppearance)(null)), ((RenderAppearance)(null))));
            this.Styles.Add(new Style("progressBar", progressBarStroke, progressBarFill, ((TextAppearance)(null)), ((RenderAppearance)(null))));
            this.Styles.Add(new Style("mainHeader", ((Stroke)(null)), mainHeaderFill, mainHeaderTextAppearance, ((RenderAppearance)(null))));
            ((System.ComponentModel.ISupportInitialize)(this.okButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.closeButton1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        #endregion
    }
}
