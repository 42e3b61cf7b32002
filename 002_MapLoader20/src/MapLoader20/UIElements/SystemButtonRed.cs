/*
 * A 19x20 red button whose single rounded background rectangle switches among four named styles as
 * the mouse presses, moves, hovers and leaves. The styles are registered under names matching the
 * strings assigned to background.Style.
 */
using System.Collections.Generic;
using Prodige.Drawing;
using MapLoader20;
using Prodige.Drawing.Styles;
using System.Drawing;
using System.Windows.Forms;

namespace MapLoader20.UIElements
{
    public class SystemButtonRed : Picture
    {
        private Group group1;
        private Prodige.Drawing.Rectangle background;
        public SystemButtonRed() 
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Stroke stroke1 = new Stroke(Color.FromArgb(37, 38, 33));
            LinearGradientFill gradientfill1 = new LinearGradientFill(GradientType.TopBottom);
            Stroke stroke2 = new Stroke(Color.FromArgb(0, 69, 106));
            LinearGradientFill gradientfill2 = new LinearGradientFill();
            Stroke stroke3 = new Stroke(Color.FromArgb(37, 38, 33));
            LinearGradientFill gradientfill3 = new LinearGradientFill(GradientType.TopBottom);
            Stroke stroke4 = new Stroke(Color.FromArgb(37, 38, 33));
            LinearGradientFill gradientfill4 = new LinearGradientFill(GradientType.TopBottom);
            this.background = new Prodige.Drawing.Rectangle();
            this.group1 = new Group();


            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // background
            this.background.CornerRadii = new Radii(2f, 2f);
            this.background.Location = new Vector(0f, 0f);
            this.background.Size = new FSize(19f, 20f);
            this.background.Style = "normal";
            this.background.MouseMove += new ElementMouseEventHandler(background_MouseMove);
            this.background.MouseDown += new ElementMouseEventHandler(background_MouseDown);
            this.background.MouseLeave += new InputEventHandler(background_MouseLeave);
            // group1
            this.group1.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.background});
            
            // Desktop
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.group1});
            // Styles
            stroke1.Width = 0.1f;
            gradientfill1.Angle = 90F;
            gradientfill1.GradientColors.AddRange(new Prodige.Drawing.Styles.GradientColor[] {
            new Prodige.Drawing.Styles.GradientColor(0F, System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(31)))), ((int)(((byte)(34)))))),
            new Prodige.Drawing.Styles.GradientColor(0.5F, System.Drawing.Color.FromArgb(((int)(((byte)(85)))), ((int)(((byte)(25)))), ((int)(((byte)(27)))))),
            new Prodige.Drawing.Styles.GradientColor(0.5F, System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(18)))), ((int)(((byte)(21)))))),
            new Prodige.Drawing.Styles.GradientColor(1F, System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(10)))), ((int)(((byte)(11))))))});
            


            // mouse move
            stroke2.Width = 0.1f;

            gradientfill2.Angle = 90F;
            gradientfill2.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(0)))), ((int)(((byte)(69)))), ((int)(((byte)(106)))));
            gradientfill2.EndOpacity = 0.5019608F;
            gradientfill2.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(69)))), ((int)(((byte)(106)))));



            // normal

            stroke3.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            stroke3.Width = 1f;

            gradientfill3.Angle = 90F;
            gradientfill3.GradientColors.AddRange(new Prodige.Drawing.Styles.GradientColor[] {
            new Prodige.Drawing.Styles.GradientColor(0F, System.Drawing.Color.FromArgb(((int)(((byte)(133)))), ((int)(((byte)(38)))), ((int)(((byte)(42)))))),
            new Prodige.Drawing.Styles.GradientColor(0.5F, System.Drawing.Color.FromArgb(((int)(((byte)(111)))), ((int)(((byte)(32)))), ((int)(((byte)(25)))))),
            new Prodige.Drawing.Styles.GradientColor(0.5F, System.Drawing.Color.FromArgb(((int)(((byte)(86)))), ((int)(((byte)(24)))), ((int)(((byte)(25)))))),
            new Prodige.Drawing.Styles.GradientColor(1F, System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(20)))), ((int)(((byte)(20))))))});
            


            //mouse over

            stroke4.Width = 0.1f;
            gradientfill4.Angle = 90F;
            gradientfill4.GradientColors.AddRange(new Prodige.Drawing.Styles.GradientColor[] {
            new Prodige.Drawing.Styles.GradientColor(0F, System.Drawing.Color.FromArgb(((int)(((byte)(157)))), ((int)(((byte)(53)))), ((int)(((byte)(54)))))),
            new Prodige.Drawing.Styles.GradientColor(0.5F, System.Drawing.Color.FromArgb(((int)(((byte)(133)))), ((int)(((byte)(37)))), ((int)(((byte)(39)))))),
            new Prodige.Drawing.Styles.GradientColor(0.5F, System.Drawing.Color.FromArgb(((int)(((byte)(112)))), ((int)(((byte)(32)))), ((int)(((byte)(33)))))),
            new Prodige.Drawing.Styles.GradientColor(1F, System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(25)))), ((int)(((byte)(29))))))});

            this.Styles.Add(new Prodige.Drawing.Styles.Style("mouse_down", stroke1, gradientfill1, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("mouse_move", stroke2, gradientfill2, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("normal", stroke3, gradientfill3, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("mouse_over", stroke4, gradientfill4, null, null));



            base.MouseHover += new Prodige.Drawing.InputEventHandler(SystemButtonRed_MouseHover);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        void background_MouseDown(object sender, ElementMouseEventArgs e)
        {
            this.background.Style = "mouse_down";
        }

        void background_MouseLeave(object sender, InputEventArgs e)
        {
            this.background.Style = "normal";
        }

        /// <summary>
        /// Only movement with no button held switches to mouse_over, so dragging after a press
        /// keeps the pressed look.
        /// </summary>
        void background_MouseMove(object sender, ElementMouseEventArgs e)
        {
            if (e.Button == MouseButtons.None)
            {
                this.background.Style = "mouse_over";
            }
        }

        void SystemButtonRed_MouseHover(object sender, InputEventArgs e)
        {
            this.background.Style = "mouse_over";
        }

    }
}
