/*
 * Draws a skinned message box button as a rounded background rectangle with an optional image on
 * top. The background switches between normal, hover and pressed styles in response to mouse
 * events. A button shows either a localized text or one of the registered images, never both.
 */
using System.Collections.Generic;
using System.Text;
using Prodige.Drawing;
using System.ComponentModel;
using Prodige.Drawing.Styles;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MapLoader20.UIElements
{
    public class MsgBoxButton :  Picture
    {
        private Prodige.Drawing.Image image1;
        private Prodige.Drawing.Rectangle background;

        public MsgBoxButton()
        {
            InitializeComponent();
            UI.Instance.ApplyStyles(new string[] { "button_mouse_over", "button_mouse_down", "button_normal", "text_white", "text_black" }, Styles);
        }

        public void SetImage(string image_name)
        {
            background.Text = "";
            // Valid names are those registered in ImageDataObjects, which here are "ok" and
            // "cancel".
            image1.ImageData = image_name;
            image1.Visible = true;
        }
        public void SetText(string res_name)
        {
            image1.Visible = false;
            // Takes a resource key, not display text; Program.GetString maps it to the localized
            // string.
            background.Text = Program.GetString(res_name);
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(MsgBoxButton));
            var textAppearance1 = new Prodige.Drawing.Styles.TextAppearance();
            var stroke1 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.White);
            var linearGradientFill1 = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.Linear);
            var stroke2 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.White);
            var linearGradientFill2 = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.Linear);
            var stroke3 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.White);
            var linearGradientFill3 = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.Linear);
            this.background = new Prodige.Drawing.Rectangle();
            this.image1 = new Prodige.Drawing.Image();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // background
            // 
            this.background.CornerRadii = new Prodige.Drawing.Radii(2F, 2F);
            resources.ApplyResources(this.background, "background");
            this.background.Style = "button_normal";
            this.background.MouseMove += new Prodige.Drawing.ElementMouseEventHandler(this.background_MouseMove);
            this.background.MouseDown += new Prodige.Drawing.ElementMouseEventHandler(this.background_MouseDown);
            this.background.MouseLeave += new Prodige.Drawing.InputEventHandler(this.background_MouseLeave);
            this.background.MouseUp += new Prodige.Drawing.ElementMouseEventHandler(this.background_MouseUp);
            // 
            // image1
            // 
            this.image1.Enabled = false;
            this.image1.ImageData = "ok";
            resources.ApplyResources(this.image1, "image1");
            // 
            // MsgBoxButton
            // 
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.background,
            this.image1});
            this.ImageDataObjects.Add(new Prodige.Drawing.ImageData("ok", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects")))));
            this.ImageDataObjects.Add(new Prodige.Drawing.ImageData("cancel", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects1")))));
            resources.ApplyResources(textAppearance1, "textAppearance1");
            stroke1.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            stroke1.Width = 2F;
            linearGradientFill1.Angle = 90F;
            linearGradientFill1.GradientColors.AddRange(new Prodige.Drawing.Styles.GradientColor[] {
            new Prodige.Drawing.Styles.GradientColor(0F, System.Drawing.Color.Silver),
            new Prodige.Drawing.Styles.GradientColor(0.5F, System.Drawing.Color.Gray),
            new Prodige.Drawing.Styles.GradientColor(0.5F, System.Drawing.Color.Gray),
            new Prodige.Drawing.Styles.GradientColor(1F, System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64))))))});
            stroke2.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            stroke2.Width = 2F;
            linearGradientFill2.Angle = 90F;
            linearGradientFill2.GradientColors.AddRange(new Prodige.Drawing.Styles.GradientColor[] {
            new Prodige.Drawing.Styles.GradientColor(0F, System.Drawing.Color.FromArgb(((int)(((byte)(2)))), ((int)(((byte)(152)))), ((int)(((byte)(189)))))),
            new Prodige.Drawing.Styles.GradientColor(0.5F, System.Drawing.Color.FromArgb(((int)(((byte)(1)))), ((int)(((byte)(103)))), ((int)(((byte)(128)))))),
            new Prodige.Drawing.Styles.GradientColor(0.5F, System.Drawing.Color.FromArgb(((int)(((byte)(1)))), ((int)(((byte)(91)))), ((int)(((byte)(115)))))),
            new Prodige.Drawing.Styles.GradientColor(1F, System.Drawing.Color.FromArgb(((int)(((byte)(2)))), ((int)(((byte)(79)))), ((int)(((byte)(97))))))});
            stroke3.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            stroke3.Width = 2F;
            linearGradientFill3.Angle = 90F;
            linearGradientFill3.GradientColors.AddRange(new Prodige.Drawing.Styles.GradientColor[] {
            new Prodige.Drawing.Styles.GradientColor(0F, System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(137)))), ((int)(((byte)(171)))))),
            new Prodige.Drawing.Styles.GradientColor(0.5F, System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(84)))), ((int)(((byte)(111)))))),
            new Prodige.Drawing.Styles.GradientColor(0.5F, System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(72)))), ((int)(((byte)(86)))))),
            new Prodige.Drawing.Styles.GradientColor(1F, System.Drawing.Color.FromArgb(((int)(((byte)(1)))), ((int)(((byte)(55)))), ((int)(((byte)(67))))))});
            this.Styles.Add(new Prodige.Drawing.Styles.Style("text", null, null, textAppearance1, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("button_normal", stroke1, linearGradientFill1, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("button_mouse_over", stroke2, linearGradientFill2, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("button_mouse_down", stroke3, linearGradientFill3, null, null));
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        private void background_MouseDown(object sender, Prodige.Drawing.ElementMouseEventArgs e)
        {
            background.Style = "button_mouse_down";
        }

        private void background_MouseMove(object sender, Prodige.Drawing.ElementMouseEventArgs e)
        {
            // The hover style is applied only while no mouse button is held, so moving over a
            // pressed button keeps the pressed look.
            if (e.Button == System.Windows.Forms.MouseButtons.None)
            {
                background.Style = "button_mouse_over";
            }
        }

        private void SystemButton_MouseHover(object sender, Prodige.Drawing.InputEventArgs e)
        {
            background.Style = "button_mouse_over";
        }

        private void background_MouseLeave(object sender, Prodige.Drawing.InputEventArgs e)
        {
            background.Style = "button_normal";
        }

        private void background_MouseUp(object sender, Prodige.Drawing.ElementMouseEventArgs e)
        {
            background.Style = "button_normal";
        }
    }
}
