/*
 * Draws an image button from a rounded background rectangle with an image above it, restyling the
 * background as the pointer hovers, presses and leaves. Styles and images are registered by name
 * in InitializeComponent and picked by name afterwards.
 */
using System.Collections.Generic;
using System.Drawing;
using Prodige.Drawing;
using Prodige.Drawing.Styles;

namespace LanleFen.UIElements
{
	public class MsgBoxButton : Picture
	{
		private Prodige.Drawing.Rectangle background;
		private Prodige.Drawing.Image image1;

		public MsgBoxButton()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// The name must match a registered image, "ok" or "cancel".
		/// </summary>
		public void SetImage(string image_name)
		{
			this.image1.ImageData = image_name;
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LanleFen.UIElements.MsgBoxButton));
			Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(38, 37, 33));
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill1 = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.Radial);
			Prodige.Drawing.Styles.TextAppearance textAppearance1 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
			Prodige.Drawing.Styles.Stroke stroke2 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(38, 37, 33));
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill2 = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.Radial);
			Prodige.Drawing.Styles.TextAppearance textAppearance2 = new Prodige.Drawing.Styles.TextAppearance(Color.FromArgb(221, 221, 221));
			Prodige.Drawing.Styles.TextAppearance textAppearance3 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill3 = new Prodige.Drawing.Styles.LinearGradientFill();
			Prodige.Drawing.Styles.Stroke stroke3 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(38, 37, 33));
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill4 = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.Radial);
			this.background = new Prodige.Drawing.Rectangle();
			this.image1 = new Prodige.Drawing.Image();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// background
			// 
			this.background.CornerRadii = new Prodige.Drawing.Radii(2F, 2F);
			resources.ApplyResources(this.background, "background");
			this.background.Style = "normal";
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
			base.Elements.AddRange(new Prodige.Drawing.Element[] {
				this.background,
				this.image1
			});
			base.ImageDataObjects.Add(new Prodige.Drawing.ImageData("ok", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects")))));
			base.ImageDataObjects.Add(new Prodige.Drawing.ImageData("cancel", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects1")))));
			stroke1.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			stroke1.Width = 1F;
			linearGradientFill1.Angle = 90F;
			linearGradientFill1.GradientColors.AddRange(new Prodige.Drawing.Styles.GradientColor[] {
				new Prodige.Drawing.Styles.GradientColor(0F, System.Drawing.Color.FromArgb(93, 93, 95)),
				new Prodige.Drawing.Styles.GradientColor(0.5F, System.Drawing.Color.FromArgb(70, 70, 72)),
				new Prodige.Drawing.Styles.GradientColor(0.5F, System.Drawing.Color.FromArgb(55, 56, 56)),
				new Prodige.Drawing.Styles.GradientColor(1F, System.Drawing.Color.FromArgb(45, 46, 46))
			});
			resources.ApplyResources(textAppearance1, "textAppearance1");
			textAppearance1.HotkeyDisplay = Prodige.Drawing.Styles.HotkeyDisplay.Show;
			textAppearance1.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			textAppearance1.SizeUnit = System.Drawing.GraphicsUnit.Pixel;
			stroke2.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			stroke2.Width = 1F;
			linearGradientFill2.Angle = 90F;
			linearGradientFill2.GradientColors.AddRange(new Prodige.Drawing.Styles.GradientColor[] {
				new Prodige.Drawing.Styles.GradientColor(0F, System.Drawing.Color.FromArgb(1, 137, 171)),
				new Prodige.Drawing.Styles.GradientColor(0.5F, System.Drawing.Color.FromArgb(2, 85, 107)),
				new Prodige.Drawing.Styles.GradientColor(0.5F, System.Drawing.Color.FromArgb(1, 66, 82)),
				new Prodige.Drawing.Styles.GradientColor(1F, System.Drawing.Color.FromArgb(1, 53, 66))
			});
			resources.ApplyResources(textAppearance2, "textAppearance2");
			textAppearance2.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			textAppearance2.SizeUnit = System.Drawing.GraphicsUnit.Pixel;
			textAppearance3.ClipToBounds = true;
			resources.ApplyResources(textAppearance3, "textAppearance3");
			textAppearance3.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			textAppearance3.SizeUnit = System.Drawing.GraphicsUnit.Pixel;
			linearGradientFill3.Angle = 45F;
			linearGradientFill3.EndColor = System.Drawing.Color.FromArgb(64, 64, 64);
			linearGradientFill3.StartColor = System.Drawing.Color.Gainsboro;
			textAppearance3.Stroke = new Prodige.Drawing.Styles.Stroke(linearGradientFill3);
			textAppearance3.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
			textAppearance3.Wrap = false;
			stroke3.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			stroke3.Width = 1F;
			linearGradientFill4.Angle = 90F;
			linearGradientFill4.GradientColors.AddRange(new Prodige.Drawing.Styles.GradientColor[] {
				new Prodige.Drawing.Styles.GradientColor(0F, System.Drawing.Color.FromArgb(1, 152, 190)),
				new Prodige.Drawing.Styles.GradientColor(0.5F, System.Drawing.Color.FromArgb(1, 100, 126)),
				new Prodige.Drawing.Styles.GradientColor(0.5F, System.Drawing.Color.FromArgb(1, 89, 111)),
				new Prodige.Drawing.Styles.GradientColor(1F, System.Drawing.Color.FromArgb(1, 78, 97))
			});
			base.Styles.Add(new Prodige.Drawing.Styles.Style("normal", stroke1, linearGradientFill1, textAppearance1, null));
			base.Styles.Add(new Prodige.Drawing.Styles.Style("mouse_down", stroke2, linearGradientFill2, textAppearance2, null));
			base.Styles.Add(new Prodige.Drawing.Styles.Style("text", null, new Prodige.Drawing.Styles.SolidFill(0), textAppearance3, null));
			base.Styles.Add(new Prodige.Drawing.Styles.Style("mouse_over", stroke3, linearGradientFill4, null, null));
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}

		private void background_MouseDown(object sender, Prodige.Drawing.ElementMouseEventArgs e)
		{
			background.Style = "mouse_down";
		}

		private void background_MouseMove(object sender, Prodige.Drawing.ElementMouseEventArgs e)
		{
			// A held button keeps the pressed style while dragging.
			if (e.Button != System.Windows.Forms.MouseButtons.None)
				return;
			
			background.Style = "mouse_over";
		}

		private void SystemButton_MouseHover(object sender, Prodige.Drawing.InputEventArgs e)
		{
			background.Style = "mouse_over";
		}

		private void background_MouseLeave(object sender, Prodige.Drawing.InputEventArgs e)
		{
			background.Style = "normal";
		}

		private void background_MouseUp(object sender, Prodige.Drawing.ElementMouseEventArgs e)
		{
			background.Style = "normal";
		}
	}
}
