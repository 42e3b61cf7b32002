/*
 * Draws a modal message dialog: a grey background, a header bar with icon and title, wrapped
 * message text, OK and cancel buttons, and a close button. The constructor applies text direction
 * and fonts from Program's resources to the shared "text" and "mainHeader" styles. SetMessage then
 * fills in the texts and measures the message. It grows the message area, moves both buttons below
 * it and stretches the background to fit. The button handlers record the outcome in DialogResult.
 */
using System;
using System.Collections.Generic;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using System.Drawing;
using System.Windows.Forms;


namespace LanleFen.UIElements
{
    public class DialogBox : Picture
    {
        private MsgBoxButton okButton;
        private Prodige.Drawing.Rectangle message;
        private MsgBoxButton cancelButton;
        private Prodige.Drawing.Rectangle background;
        private Prodige.Drawing.Image image1;
        private PointText pointText1;
        private Prodige.Drawing.Path path1;
        private CloseButton closeButton1;
        /// <summary>
        /// Starts false. Only OK sets it to true, and the close button leaves it unchanged.
        /// </summary>
        private bool _dialogResult;
        public bool DialogResult
        {
            set
            { _dialogResult = value; }
            get
            { return _dialogResult; }
        }

        public DialogBox()
        {
            this.InitializeComponent();



            // This edits the "text" style object itself, so any element using that style is
            // affected too.
            Style msgStyle = Styles[message.Style];

            msgStyle.TextAppearance.RightToLeft = Program.RightToLeft();
            msgStyle.TextAppearance.FaceName = Program.FontName(Program.MLFonts.MLFont_Light);

            msgStyle.TextAppearance.VerticalAlignment = StringAlignment.Near;
            Program.SetStyleFont(Styles["mainHeader"], Program.MLFonts.MLFont_Bold);
            Program.CHS_Hack(Elements);
        }

        /// <summary>
        /// Enter (13) acts as an OK click and Escape (27) as a close click. Any other key returns
        /// false so the caller can handle it.
        /// </summary>
        public bool HandleKey(char key)
        {
            switch (key)
            {
                case (char)(13):
                    okButton.OnClick(new InputEventArgs());
                    return true;
                case (char)(27):
                    closeButton1.OnClick(new InputEventArgs());
                    return true;
            }
            return false;
        }

        public void SetMessage(string message_text, string title, string okLabel, string cancelLabel, Graphics g)
        {
            message.Text = message_text;
            pointText1.Text = title;
            okButton.SetImage(okLabel);
            cancelButton.SetImage(cancelLabel);

            // Measured with the message's own style and width so the wrapped height matches what
            // is drawn. A zero size keeps the designer layout.
            SizeF msgSize = MeasureString(message_text, g, Styles[message.Style].TextAppearance, message.Width);
            if (msgSize != SizeF.Empty)
            {
                message.Height = (float)Math.Ceiling(msgSize.Height) + 5; // +5 hack because sometimes measurestring tries to display e.g. 1.54 lines as 1 and 3/4 and the result is clipped in half.
                // Example: the message is at y 55 and measures 36.4 high. The message height
                // becomes ceil(36.4) + 5 = 42, and both buttons move to ceil(55 + 36.4 + 20) =
                // 112.
                okButton.Location = new Vector((float)Math.Ceiling(okButton.Left), (float)Math.Ceiling(message.Location.Y + msgSize.Height + 20.0f));
                cancelButton.Location = new Vector((float)Math.Ceiling(cancelButton.Left), (float)Math.Ceiling(message.Location.Y + msgSize.Height + 20.0f));
                // The background ends 10 units below the OK button, which was placed last.
                background.Height = (int)Math.Ceiling(okButton.Bottom + 10);
            }
        }
        /// <summary>
        /// Wraps at the given width, truncated to an integer. NoClip lets a partial last line count
        /// toward the height. The font and format are disposed after measuring.
        /// </summary>
        public static SizeF MeasureString(string message, Graphics g, TextAppearance ta, float width)
        {
            using (Font font = ta.ToFont())
            using (StringFormat format = new StringFormat(StringFormatFlags.NoClip))
                return g.MeasureString(message, font, (int)width, format);
        }
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogBox));
            Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(112, 113, 107));
            Prodige.Drawing.Styles.TextAppearance textAppearance1 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.Black);
            Prodige.Drawing.Styles.TextAppearance textAppearance2 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.Black);
            Prodige.Drawing.Styles.Stroke stroke2 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(0, 69, 106));
            Prodige.Drawing.Styles.Stroke stroke3 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(179, 0, 124));
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill1 = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.Triangular);
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill2 = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.Triangular);
            Prodige.Drawing.Styles.TextAppearance textAppearance3 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
            this.background = new Prodige.Drawing.Rectangle();
            this.message = new Prodige.Drawing.Rectangle();
            this.image1 = new Prodige.Drawing.Image();
            this.pointText1 = new Prodige.Drawing.PointText();
            this.path1 = new Prodige.Drawing.Path();
            this.okButton = new LanleFen.UIElements.MsgBoxButton();
            this.cancelButton = new LanleFen.UIElements.MsgBoxButton();
            this.closeButton1 = new LanleFen.UIElements.CloseButton();

            ((System.ComponentModel.ISupportInitialize)(this.okButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cancelButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.closeButton1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.background.CornerRadii = new Prodige.Drawing.Radii(2f, 2f);
            this.background.Location = new Prodige.Drawing.Vector(0f, 0f);
            this.background.Size = new Prodige.Drawing.FSize(364f, 145f);
            this.background.Style = "background";
            this.message.DrawAction = Prodige.Drawing.ShapeDrawAction.FillOnly;
            this.message.Enabled = false;
            this.message.Fill = new Prodige.Drawing.Styles.SolidFill(0f);
            this.message.Location = new Prodige.Drawing.Vector(27f, 55f);
            this.message.Size = new Prodige.Drawing.FSize(310f, 18f);
            this.message.Style = "text";
            this.message.Text = "Insufficient free space on your N95 card. Please remove maps from your Selection.";
            this.image1.ImageData = "NokiaIcon";
            this.image1.Location = new Prodige.Drawing.Vector(10f, 11f);
            this.image1.Size = new Prodige.Drawing.FSize(16f, 16f);
            this.pointText1.Location = new Prodige.Drawing.Vector(89.66025f, 20f);
            this.pointText1.Style = "mainHeader";
            this.pointText1.Text = "Nokia Map Loader";
            this.path1.DrawAction = Prodige.Drawing.ShapeDrawAction.FillOnly;
            this.path1.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
                                                                               new Prodige.Drawing.PathPoint(361.1099f, 0.900004f, Prodige.Drawing.PointType.Start),
                                                                               new Prodige.Drawing.PathPoint(362.209f, 0.9f, Prodige.Drawing.PointType.Bezier),
                                                                               new Prodige.Drawing.PathPoint(363.1f, 1.959175f, Prodige.Drawing.PointType.Move),
                                                                               new Prodige.Drawing.PathPoint(363.1f, 3.265731f),
                                                                               new Prodige.Drawing.PathPoint(363.1f, 37.9f),
                                                                               new Prodige.Drawing.PathPoint(0.90003f, 37.9f),
                                                                               new Prodige.Drawing.PathPoint(0.9f, 3.265735f),
                                                                               new Prodige.Drawing.PathPoint(0.9f, 1.959177f, Prodige.Drawing.PointType.Bezier),
                                                                               new Prodige.Drawing.PathPoint(1.791019f, 0.900004f, Prodige.Drawing.PointType.Move),
                                                                               new Prodige.Drawing.PathPoint(2.89011f, 0.9f, Prodige.Drawing.PointType.End, true)});
            this.path1.Style = "mainHeader";
            this.path1.WindowOperation = Prodige.Drawing.WindowOperation.Callback;
            this.okButton.Location = new Prodige.Drawing.Vector(128f, 92.5f);
            this.okButton.WindowOperation = Prodige.Drawing.WindowOperation.Close;
            this.okButton.Click += new Prodige.Drawing.InputEventHandler(this.okButton_Click);
            this.cancelButton.Location = new Prodige.Drawing.Vector(184f, 92.5f);
            this.cancelButton.WindowOperation = Prodige.Drawing.WindowOperation.Close;
            this.cancelButton.Click += new Prodige.Drawing.InputEventHandler(this.cancelButton_Click);
            this.closeButton1.Location = new Prodige.Drawing.Vector(336.064f, 9.431999f);
            this.closeButton1.WindowOperation = Prodige.Drawing.WindowOperation.Close;
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
                                                                     this.background,
                                                                     this.okButton,
                                                                     this.message,
                                                                     this.cancelButton,
                                                                     this.path1,
                                                                     this.image1,
                                                                     this.pointText1,
                                                                     this.closeButton1});
            this.ImageDataObjects.Add(new Prodige.Drawing.ImageData("NokiaIcon", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects")))));
            stroke1.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
            stroke1.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            stroke1.Width = 1f;
            textAppearance1.FaceName = "Nokia Standard Multiscript";
            textAppearance1.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            textAppearance1.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textAppearance1.Size = 14f;
            textAppearance2.FaceName = "Nokia Standard Light";
            textAppearance2.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            textAppearance2.LeftPadding = 0f;
            textAppearance2.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textAppearance2.Size = 11f;
            stroke2.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            stroke2.Width = 1f;
            stroke3.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            stroke3.Width = 1f;
            linearGradientFill1.Angle = 90f;
            linearGradientFill1.BlendFocus = 0.36f;
            linearGradientFill1.BlendFocusScale = 1f;
            linearGradientFill1.EndColor = System.Drawing.Color.FromArgb(229, 157, 191);
            linearGradientFill1.StartColor = System.Drawing.Color.FromArgb(179, 0, 124);
            linearGradientFill2.EndColor = System.Drawing.Color.FromArgb(90, 90, 80);
            linearGradientFill2.StartColor = System.Drawing.Color.FromArgb(60, 59, 54);
            textAppearance3.FaceName = "Nokia Standard Multiscript";
            textAppearance3.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textAppearance3.Size = 15f;
            textAppearance3.SizeUnit = System.Drawing.GraphicsUnit.Pixel;
            this.Styles.Add(new Prodige.Drawing.Styles.Style("background", stroke1, new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(201, 201, 201)), null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("text_headline", null, null, textAppearance1, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("text", null, null, textAppearance2, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("progressBarBg", stroke2, new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(94, 141, 167)), null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("progressBar", stroke3, linearGradientFill1, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("mainHeader", null, linearGradientFill2, textAppearance3, null));
            ((System.ComponentModel.ISupportInitialize)(this.okButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cancelButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.closeButton1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        private void okButton_Click(object sender, InputEventArgs e)
        {
            _dialogResult = true;
        }

        private void cancelButton_Click(object sender, InputEventArgs e)
        {
            _dialogResult = false;
        }

    }
}
