/*
 * A small rounded button whose background switches among four named styles as the mouse presses
 * it, moves over it, hovers on it and leaves it.
 */
using System.Collections.Generic;
using Prodige.Drawing;
using Prodige.Drawing.Styles;

namespace LanleFen.UIElements
{
	public class SystemButtonRed : Picture
	{
		private Group group1;
		private Rectangle background;
		
		public SystemButtonRed()
			: base()
		{
			InitializeComponent();
		}
		
		private void InitializeComponent()
		{
			Prodige.Drawing.Styles.Stroke stroke1 =  new Prodige.Drawing.Styles.Stroke( System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(38)))), ((int)(((byte)(33))))));
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill1 =  new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.MirroredRepeat);
			Prodige.Drawing.Styles.Stroke stroke2 =  new Prodige.Drawing.Styles.Stroke( System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(69)))), ((int)(((byte)(106))))));
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill2 =  new Prodige.Drawing.Styles.LinearGradientFill();
			Prodige.Drawing.Styles.Stroke stroke3 =  new Prodige.Drawing.Styles.Stroke( System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(38)))), ((int)(((byte)(33))))));
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill3 =  new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.MirroredRepeat);
			Prodige.Drawing.Styles.Stroke stroke4 =  new Prodige.Drawing.Styles.Stroke( System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(38)))), ((int)(((byte)(33))))));
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill4 =  new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.MirroredRepeat);
			this.background = new Prodige.Drawing.Rectangle();
			this.group1 = new Prodige.Drawing.Group();

			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// background
			// 
			this.background.CornerRadii = new Prodige.Drawing.Radii(2F, 2F);
			this.background.Location = new Prodige.Drawing.Vector(0F, 0F);
			this.background.Size = new Prodige.Drawing.FSize(19F, 20F);
			this.background.Style = "normal";
			this.background.MouseMove += new Prodige.Drawing.ElementMouseEventHandler(this.background_MouseMove);
			this.background.MouseDown += new Prodige.Drawing.ElementMouseEventHandler(this.background_MouseDown);
			this.background.MouseLeave += new Prodige.Drawing.InputEventHandler(this.background_MouseLeave);
			// 
			// group1
			// 
			this.group1.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.background});

			// 
			// SystemButtonRed
			// 
			this.Elements.AddRange(new Prodige.Drawing.Element[] {
			this.group1});
			
			stroke1.Width = 0.1F;
			linearGradientFill1.Angle = 90F;
			linearGradientFill1.GradientColors.AddRange(new Prodige.Drawing.Styles.GradientColor[] {
            new Prodige.Drawing.Styles.GradientColor(0F,  System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(31)))), ((int)(((byte)(34)))))),
            new Prodige.Drawing.Styles.GradientColor(0.5F,  System.Drawing.Color.FromArgb(((int)(((byte)(85)))), ((int)(((byte)(25)))), ((int)(((byte)(27)))))),
            new Prodige.Drawing.Styles.GradientColor(0.5F,  System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(18)))), ((int)(((byte)(21)))))),
            new Prodige.Drawing.Styles.GradientColor(1F,  System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(10)))), ((int)(((byte)(11))))))});
			stroke2.Width = 0.1F;
			linearGradientFill2.Angle = 90F;
			linearGradientFill2.EndColor =  System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(0)))), ((int)(((byte)(69)))), ((int)(((byte)(106)))));
			linearGradientFill2.EndOpacity = 0.5019608F;
			linearGradientFill2.StartColor =  System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(69)))), ((int)(((byte)(106)))));
			stroke3.DashStyle =  System.Drawing.Drawing2D.DashStyle.Solid;
			stroke3.Width = 1F;
			linearGradientFill3.Angle = 90F;
			linearGradientFill3.GradientColors.AddRange(new Prodige.Drawing.Styles.GradientColor[] {
            new Prodige.Drawing.Styles.GradientColor(0F,  System.Drawing.Color.FromArgb(((int)(((byte)(133)))), ((int)(((byte)(38)))), ((int)(((byte)(42)))))),
            new Prodige.Drawing.Styles.GradientColor(0.5F,  System.Drawing.Color.FromArgb(((int)(((byte)(111)))), ((int)(((byte)(32)))), ((int)(((byte)(25)))))),
            new Prodige.Drawing.Styles.GradientColor(0.5F,  System.Drawing.Color.FromArgb(((int)(((byte)(86)))), ((int)(((byte)(24)))), ((int)(((byte)(25)))))),
            new Prodige.Drawing.Styles.GradientColor(1F,  System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(20)))), ((int)(((byte)(20))))))});
			stroke4.Width = 0.1F;
			linearGradientFill4.Angle = 90F;
			linearGradientFill4.GradientColors.AddRange(new Prodige.Drawing.Styles.GradientColor[] {
            new Prodige.Drawing.Styles.GradientColor(0F,  System.Drawing.Color.FromArgb(((int)(((byte)(157)))), ((int)(((byte)(53)))), ((int)(((byte)(54)))))),
            new Prodige.Drawing.Styles.GradientColor(0.5F,  System.Drawing.Color.FromArgb(((int)(((byte)(133)))), ((int)(((byte)(37)))), ((int)(((byte)(39)))))),
            new Prodige.Drawing.Styles.GradientColor(0.5F,  System.Drawing.Color.FromArgb(((int)(((byte)(112)))), ((int)(((byte)(32)))), ((int)(((byte)(33)))))),
            new Prodige.Drawing.Styles.GradientColor(1F,  System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(25)))), ((int)(((byte)(29))))))});
			this.Styles.Add(new Prodige.Drawing.Styles.Style("mouse_down", stroke1, linearGradientFill1, null, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("mouse_move", stroke2, linearGradientFill2, null, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("normal", stroke3, linearGradientFill3, null, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("mouse_over", stroke4, linearGradientFill4, null, null));
			this.MouseHover += new Prodige.Drawing.InputEventHandler(this.SystemButtonRed_MouseHover);
			
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}
		
		private void background_MouseDown(object sender, ElementMouseEventArgs e)
		{
			this.background.Style = "mouse_down";
		}
		
		private void background_MouseLeave(object sender, InputEventArgs e)
		{
			this.background.Style = "normal";
		}
		
		private void background_MouseMove(object sender, ElementMouseEventArgs e)
		{
			// Moving with a button held keeps the current style, so the pressed look stays during
			// a drag.
			if (e.Button == System.Windows.Forms.MouseButtons.None)
			{
				this.background.Style = "mouse_over";
			}
		}
		
		private void SystemButtonRed_MouseHover(object sender, InputEventArgs e)
		{
			this.background.Style = "mouse_over";
		}
	}
}
