/*
 * Shows a help panel with a message, a checkbox, an OK button and a caption on a rounded
 * background. The constructor builds the elements through InitializeComponent, then mirrors the
 * checkbox for right-to-left languages and sets fonts. SetMessage must then be called with a
 * Graphics to measure the text and restack the checkbox, the button and the background beneath it.
 */
using System.Collections.Generic;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using System.Drawing.Drawing2D;
using System.Drawing;
using MLCustomList;
using MLCustomList.Elements;

namespace MapLoader20.UIElements
{
    public class HelpMsgBox : Picture
    {
        private MsgBoxButton okButton;
        private CheckBox checkBox;
        private Prodige.Drawing.Rectangle message;
        private MsgBoxCaption msgBoxCaption1;
        private Prodige.Drawing.Rectangle background;
        public CheckBox CheckBox
        {
            get { return this.checkBox; }
        }

        public HelpMsgBox()
        {
            this.InitializeComponent();
            // Replaces the Close operation set in InitializeComponent, so only the OK button keeps
            // Close.
            this.checkBox.WindowOperation = WindowOperation.None;
            // Mirrors the checkbox across the background. On the 364-wide background, its left of
            // 31 becomes 333 minus the checkbox width.
            this.checkBox.Left = Program.RightToLeft() ? this.background.Width - this.checkBox.Left - this.checkBox.Width : this.checkBox.Left;
            this.message.TextAppearance.RightToLeft = Program.RightToLeft();
            this.message.TextAppearance.FaceName = Program.FontName(Program.MLFonts.MLFONT_LIGHT);

            Program.SetStyleFont(this.Styles["mainHeader"], Program.MLFonts.MLFONT_BOLD);
        }
        public void SetMessage(string checkbox, string message, string title, Graphics g)
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            this.message.Text = message;
            this.checkBox.Text = checkbox;
            this.msgBoxCaption1.Caption = title;
            SizeF size = MsgBox.MeasureString(message, g, this.message.TextAppearance, this.message.Width);
            // An empty measured size leaves the designer layout unchanged.
            if (!size.IsEmpty)
            {
                this.message.Size = new FSize(size.Width, size.Height);
                // Each element sits 20 below the previous one. A message at Y 52 with height 40
                // puts the checkbox at Y 112; right-to-left keeps the mirrored checkbox's left.
                this.checkBox.Location = new Vector(Program.RightToLeft() ? this.checkBox.Left : this.message.Left, this.message.Location.Y + size.Height + 20);
                this.okButton.Location = new Vector(this.okButton.Left, this.checkBox.Bottom + 20);
                this.background.Height = this.okButton.Bottom+ 10;
            }
        }
        private void InitializeComponent()
        {
            Prodige.Drawing.Styles.TextAppearance textAppearance1 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.FromArgb(0, 0, 0));
            Prodige.Drawing.Styles.TextAppearance textAppearance2 = new Prodige.Drawing.Styles.TextAppearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HelpMsgBox));
            Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(112, 113, 107));
            Prodige.Drawing.Styles.TextAppearance textAppearance3 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.Black);
            Prodige.Drawing.Styles.TextAppearance textAppearance4 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.Black);
            Prodige.Drawing.Styles.Stroke stroke2 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(0, 69, 106));
            Prodige.Drawing.Styles.Stroke stroke3 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(179, 0, 124));
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill1 = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.Blend);
            Prodige.Drawing.Styles.Stroke stroke4 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(179, 0, 124));
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill2 = new Prodige.Drawing.Styles.LinearGradientFill();
            Prodige.Drawing.Styles.TextAppearance textAppearance5 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill3 = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.Blend);
            Prodige.Drawing.Styles.TextAppearance textAppearance6 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
            this.background = new Prodige.Drawing.Rectangle();
            this.message = new Prodige.Drawing.Rectangle();
            this.okButton = new MapLoader20.UIElements.MsgBoxButton();
            this.checkBox = new MapLoader20.UIElements.CheckBox();
            this.msgBoxCaption1 = new MapLoader20.UIElements.MsgBoxCaption();
            ((System.ComponentModel.ISupportInitialize)(this.okButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.msgBoxCaption1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // background
            // 
            this.background.CornerRadii = new Prodige.Drawing.Radii(20, 20);
            this.background.Location = new Prodige.Drawing.Vector(0, 0);
            this.background.Size = new Prodige.Drawing.FSize(364, 460);
            this.background.Style = "background";
            // 
            // message
            // 
            this.message.DrawAction = Prodige.Drawing.ShapeDrawAction.FillAndStroke;
            this.message.Enabled = false;
            this.message.Fill = new Prodige.Drawing.Styles.SolidFill(((float)(0)));
            this.message.Location = new Prodige.Drawing.Vector(27, 52);
            this.message.Size = new Prodige.Drawing.FSize(310, 18);
            this.message.Text = "Test";
            textAppearance1.FaceName = "Nokia Standard Light";
            textAppearance1.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            textAppearance1.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.message.TextAppearance = textAppearance1;
            // 
            // okButton
            // 
            this.okButton.Location = new Prodige.Drawing.Vector(155, 121);
            this.okButton.WindowOperation = Prodige.Drawing.WindowOperation.Close;
            // 
            // checkBox
            // 
            this.checkBox.Checked = false;
            this.checkBox.FontSize = 8F;
            this.checkBox.Location = new Prodige.Drawing.Vector(31, 127);
            textAppearance2.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.checkBox.TextAppearance = textAppearance2;
            this.checkBox.WindowOperation = Prodige.Drawing.WindowOperation.Close;
            this.Elements.AddRange(new Prodige.Drawing.Element[]
            {
                                                                       this.background,
                                                                       this.okButton,
                                                                       this.checkBox,
                                                                       this.message,
                                                                       this.msgBoxCaption1,});
            this.ImageDataObjects.Add(new Prodige.Drawing.ImageData("NokiaIcon", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects")))));
            stroke1.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
            stroke1.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            stroke1.Width = 1F;
            textAppearance3.FaceName = "Nokia Standard Multiscript";
            textAppearance3.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            textAppearance3.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textAppearance3.Size = 14F;
            textAppearance4.FaceName = "Nokia Standard Light";
            textAppearance4.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            textAppearance4.LeftPadding = 0;
            textAppearance4.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textAppearance4.Size = 11F;
            stroke2.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            stroke2.Width = 1F;
            stroke3.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            stroke3.Width = 1F;
            linearGradientFill1.Angle = 90F;
            linearGradientFill1.BlendFocus = 0.36F;
            linearGradientFill1.BlendFocusScale = 1F;
            linearGradientFill1.EndColor = System.Drawing.Color.FromArgb(229, 157, 191);
            linearGradientFill1.StartColor = System.Drawing.Color.FromArgb(179, 0, 124);
            stroke4.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            stroke4.Width = 1F;
            linearGradientFill2.Angle = 90F;
            linearGradientFill2.EndColor = System.Drawing.Color.FromArgb(179, 0, 124);
            linearGradientFill2.StartColor = System.Drawing.Color.FromArgb(229, 157, 191);
            textAppearance5.FaceName = "Nokia Standard Light";
            textAppearance5.HotkeyDisplay = Prodige.Drawing.Styles.HotkeyDisplay.Show;
            textAppearance5.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textAppearance5.Size = 12F;
            linearGradientFill3.EndColor = System.Drawing.Color.FromArgb(90, 90, 80);
            linearGradientFill3.StartColor = System.Drawing.Color.FromArgb(60, 59, 54);
            textAppearance6.FaceName = "Nokia Standard Multiscript";
            textAppearance6.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textAppearance6.Size = 15F;
            textAppearance6.SizeUnit = System.Drawing.GraphicsUnit.Pixel;
            this.Styles.Add(new Prodige.Drawing.Styles.Style("background", stroke1, new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(201, 201, 201)), null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("text_headline", null, null, textAppearance3, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("text", null, null, textAppearance4, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("progressBarBg", stroke2, new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(94, 141, 167)), null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("progressBar", stroke3, linearGradientFill1, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("normal", stroke4, linearGradientFill2, textAppearance5, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("mainHeader", null, linearGradientFill3, textAppearance6, null));
            ((System.ComponentModel.ISupportInitialize)(this.okButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.msgBoxCaption1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
    }
}
