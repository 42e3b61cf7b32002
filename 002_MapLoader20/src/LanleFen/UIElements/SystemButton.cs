/*
 * Builds a small button from one rounded background rectangle and swaps that rectangle's named
 * style as the mouse presses, moves, leaves or hovers. Each style name set in a handler must match
 * one added to Styles in InitializeComponent.
 */
using System;
using System.Drawing;
using Prodige.Drawing;
using Prodige.Drawing.Styles;

namespace LanleFen.UIElements
{
	public class SystemButton : Picture
	{
		private Group group1;
		private Prodige.Drawing.Rectangle background;

		public SystemButton()
		{
			InitializeComponent();
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke(Color.FromArgb(0x25, 0x26, 0x21));
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill1 = new Prodige.Drawing.Styles.LinearGradientFill(GradientType.Linear);
			Prodige.Drawing.Styles.Stroke stroke2 = new Prodige.Drawing.Styles.Stroke(Color.FromArgb(0x00, 0x45, 0x6A));
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill2 = new Prodige.Drawing.Styles.LinearGradientFill();
			Prodige.Drawing.Styles.Stroke stroke3 = new Prodige.Drawing.Styles.Stroke(Color.FromArgb(0x25, 0x26, 0x21));
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill3 = new Prodige.Drawing.Styles.LinearGradientFill(GradientType.Linear);
			Prodige.Drawing.Styles.Stroke stroke4 = new Prodige.Drawing.Styles.Stroke(Color.FromArgb(0x25, 0x26, 0x21));
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill4 = new Prodige.Drawing.Styles.LinearGradientFill(GradientType.Linear);
			Prodige.Drawing.Styles.Stroke stroke5 = new Prodige.Drawing.Styles.Stroke(Color.FromArgb(0x25, 0x26, 0x21));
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
			// this
			// 
			this.Elements.AddRange(new Prodige.Drawing.Element[] {
																	 this.group1});
			stroke1.Width = 0.1F;
			linearGradientFill1.Angle = 90F;
			linearGradientFill1.GradientColors.AddRange(new Prodige.Drawing.Styles.GradientColor[] {
																									   new Prodige.Drawing.Styles.GradientColor(0F, System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(137)), ((System.Byte)(171)))),
																									   new Prodige.Drawing.Styles.GradientColor(0.5F, System.Drawing.Color.FromArgb(((System.Byte)(3)), ((System.Byte)(84)), ((System.Byte)(111)))),
																									   new Prodige.Drawing.Styles.GradientColor(0.5F, System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(72)), ((System.Byte)(86)))),
																									   new Prodige.Drawing.Styles.GradientColor(1F, System.Drawing.Color.FromArgb(((System.Byte)(1)), ((System.Byte)(55)), ((System.Byte)(67))))});
			stroke2.Width = 0.1F;
			linearGradientFill2.Angle = 90F;
			linearGradientFill2.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(0)), ((System.Byte)(69)), ((System.Byte)(106)));
			linearGradientFill2.EndOpacity = 0.5019608F;
			linearGradientFill2.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(69)), ((System.Byte)(106)));
			stroke3.Alignment = System.Drawing.Drawing2D.PenAlignment.Center;
			stroke3.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			stroke3.Width = 1F;
			linearGradientFill3.Angle = 90F;
			linearGradientFill3.GradientColors.AddRange(new Prodige.Drawing.Styles.GradientColor[] {
																									   new Prodige.Drawing.Styles.GradientColor(0F, System.Drawing.Color.FromArgb(((System.Byte)(93)), ((System.Byte)(93)), ((System.Byte)(93)))),
																									   new Prodige.Drawing.Styles.GradientColor(0.5F, System.Drawing.Color.FromArgb(((System.Byte)(70)), ((System.Byte)(70)), ((System.Byte)(72)))),
																									   new Prodige.Drawing.Styles.GradientColor(0.5F, System.Drawing.Color.FromArgb(((System.Byte)(55)), ((System.Byte)(57)), ((System.Byte)(56)))),
																									   new Prodige.Drawing.Styles.GradientColor(1F, System.Drawing.Color.FromArgb(((System.Byte)(46)), ((System.Byte)(46)), ((System.Byte)(46))))});
			stroke4.Width = 1F;
			linearGradientFill4.Angle = 90F;
			linearGradientFill4.GradientColors.AddRange(new Prodige.Drawing.Styles.GradientColor[] {
																									   new Prodige.Drawing.Styles.GradientColor(0F, System.Drawing.Color.FromArgb(((System.Byte)(2)), ((System.Byte)(152)), ((System.Byte)(189)))),
																									   new Prodige.Drawing.Styles.GradientColor(0.5F, System.Drawing.Color.FromArgb(((System.Byte)(1)), ((System.Byte)(103)), ((System.Byte)(128)))),
																									   new Prodige.Drawing.Styles.GradientColor(0.5F, System.Drawing.Color.FromArgb(((System.Byte)(1)), ((System.Byte)(91)), ((System.Byte)(115)))),
																									   new Prodige.Drawing.Styles.GradientColor(1F, System.Drawing.Color.FromArgb(((System.Byte)(2)), ((System.Byte)(79)), ((System.Byte)(97))))});
			stroke5.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
			stroke5.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			stroke5.Width = 1F;
			this.Styles.Add(new Prodige.Drawing.Styles.Style("mouse_down", stroke1, linearGradientFill1, null, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("mouse_move", stroke2, linearGradientFill2, null, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("normal", stroke3, linearGradientFill3, null, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("mouse_over", stroke4, linearGradientFill4, null, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("icons", stroke5, new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(((System.Byte)(223)), ((System.Byte)(214)), ((System.Byte)(217)))), null, null));
			this.MouseHover += new Prodige.Drawing.InputEventHandler(this.SystemButton_MouseHover);
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}
		#endregion
		#region Event Handlers
		private void background_MouseDown(object sender, Prodige.Drawing.ElementMouseEventArgs e)
		{
			// The pressed look stays until the pointer leaves or moves with no button held.
			this.background.Style = "mouse_down";

		}

		private void background_MouseLeave(object sender, Prodige.Drawing.InputEventArgs e)
		{
			this.background.Style = "normal";
		}

		private void background_MouseMove(object sender, Prodige.Drawing.ElementMouseEventArgs e)
		{
			// Moves with a button held are ignored, so dragging after a press keeps "mouse_down".
			if (e.Button == System.Windows.Forms.MouseButtons.None)
			{
				this.background.Style = "mouse_over";
			}
		}

		private void SystemButton_MouseHover(object sender, Prodige.Drawing.InputEventArgs e)
		{
			this.background.Style = "mouse_over";
		}

		#endregion
	}
}
