/*
 * Builds a rounded button with a localized text label. Its background style switches among normal,
 * mouse_over and mouse_down as the mouse moves over it, presses and leaves. Layout is handed to a
 * LayoutBuilder: SetBoundsCore passes new bounds through it, and GetBoundsCore returns its stored
 * bounds once any have been set.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using Prodige.Drawing;
using Prodige.Drawing.Styles;

namespace LanleFen.UIElements
{
	/// <summary>
	/// Summary description for DownloadButton.
	/// </summary>
	public class DownloadButton : Picture
	{
		private Prodige.Drawing.Rectangle background;
		private Prodige.Drawing.Rectangle rectangle1;
		private LayoutBuilder _layoutBuilder;
		public DownloadButton()
		{
			InitializeComponent();

			// InitializeComponent must run first because it creates both rectangles; the
			// background keeps its right and bottom margins and scales its width.
			background.Tag = new LayoutAnchor(false, false, true, true, true, false);
			
			// The label is anchored on all four sides so it stretches with the button.
			rectangle1.Tag = new LayoutAnchor(true, true, true, true);

			_layoutBuilder = new LayoutBuilder(this);

			// Replaces the designer text with the localized string.
			rectangle1.Text = Program.GetString("DOWNLOADMAPS");
			rectangle1.TextAppearance.RightToLeft = Program.RightToLeft();

			Program.SetStyleFont(Styles["text"], Program.MLFonts.MLFont_Bold);

		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			Prodige.Drawing.Styles.TextAppearance textAppearance3 = new Prodige.Drawing.Styles.TextAppearance();
			Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(1)), ((System.Byte)(174)), ((System.Byte)(217))));
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill1 = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.Linear);
			Prodige.Drawing.Styles.TextAppearance textAppearance1 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
			Prodige.Drawing.Styles.TextAppearance textAppearance2 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
			Prodige.Drawing.Styles.Stroke stroke2 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(1)), ((System.Byte)(174)), ((System.Byte)(217))));
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill2 = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.Linear);
			Prodige.Drawing.Styles.Stroke stroke3 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(1)), ((System.Byte)(174)), ((System.Byte)(217))));
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill3 = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.Linear);
			rectangle1 = new Prodige.Drawing.Rectangle();
			this.background = new Prodige.Drawing.Rectangle();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// rectangle1
			// 
			rectangle1.DrawAction = Prodige.Drawing.ShapeDrawAction.Text;
			rectangle1.Enabled = false;
			rectangle1.Location = new Prodige.Drawing.Vector(5, 6);
			rectangle1.Size = new Prodige.Drawing.FSize(104.4086F, 25F);
			rectangle1.Style = "text";
			rectangle1.Text = "Download maps";
			textAppearance3.FillVisible = true;
			rectangle1.TextAppearance = textAppearance3;
			// 
			// background
			// 
			this.background.CornerRadii = new Prodige.Drawing.Radii(5, 5);
			this.background.Location = new Prodige.Drawing.Vector(0, 0);
			this.background.Size = new Prodige.Drawing.FSize(115F, 38F);
			this.background.Style = "normal";
			this.background.MouseMove += new Prodige.Drawing.ElementMouseEventHandler(this.background_MouseMove);
			this.background.MouseDown += new Prodige.Drawing.ElementMouseEventHandler(this.background_MouseDown);
			this.background.MouseLeave += new Prodige.Drawing.InputEventHandler(this.background_MouseLeave);
			// 
			// Elements
			// 
			Elements.AddRange(new Prodige.Drawing.Element[] {
															this.background,
															rectangle1});
			stroke1.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			stroke1.Width = 1F;
			// 
			// linearGradientFill1
			// 
			linearGradientFill1.Angle = 90F;
			linearGradientFill1.GradientColors.AddRange(new Prodige.Drawing.Styles.GradientColor[] {
																								   new Prodige.Drawing.Styles.GradientColor(0F, System.Drawing.Color.FromArgb(((System.Byte)(93)), ((System.Byte)(93)), ((System.Byte)(95)))),
																								   new Prodige.Drawing.Styles.GradientColor(0.5F, System.Drawing.Color.FromArgb(((System.Byte)(70)), ((System.Byte)(70)), ((System.Byte)(72)))),
																								   new Prodige.Drawing.Styles.GradientColor(0.5F, System.Drawing.Color.FromArgb(((System.Byte)(60)), ((System.Byte)(60)), ((System.Byte)(60)))),
																								   new Prodige.Drawing.Styles.GradientColor(1F, System.Drawing.Color.FromArgb(((System.Byte)(45)), ((System.Byte)(45)), ((System.Byte)(45))))});
			textAppearance1.ClipToBounds = true;
			textAppearance1.FaceName = "Nokia Standard Multiscript";
			textAppearance1.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			textAppearance1.Size = 9F;
			textAppearance1.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
			textAppearance1.Wrap = false;
			textAppearance2.FaceName = "Nokia Standard Multiscript";
			textAppearance2.FillVisible = true;
			textAppearance2.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			textAppearance2.Size = 7F;
			stroke2.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			stroke2.Width = 1F;
			// 
			// linearGradientFill2
			// 
			linearGradientFill2.Angle = 90F;
			linearGradientFill2.GradientColors.AddRange(new Prodige.Drawing.Styles.GradientColor[] {
																								   new Prodige.Drawing.Styles.GradientColor(0F, System.Drawing.Color.FromArgb(((System.Byte)(2)), ((System.Byte)(152)), ((System.Byte)(189)))),
																								   new Prodige.Drawing.Styles.GradientColor(0.5F, System.Drawing.Color.FromArgb(((System.Byte)(1)), ((System.Byte)(103)), ((System.Byte)(128)))),
																								   new Prodige.Drawing.Styles.GradientColor(0.5F, System.Drawing.Color.FromArgb(((System.Byte)(1)), ((System.Byte)(91)), ((System.Byte)(115)))),
																								   new Prodige.Drawing.Styles.GradientColor(1F, System.Drawing.Color.FromArgb(((System.Byte)(2)), ((System.Byte)(79)), ((System.Byte)(97))))});
			stroke3.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			stroke3.Width = 1F;
			// 
			// linearGradientFill3
			// 
			linearGradientFill3.Angle = 90F;
			linearGradientFill3.GradientColors.AddRange(new Prodige.Drawing.Styles.GradientColor[] {
																								   new Prodige.Drawing.Styles.GradientColor(0F, System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(137)), ((System.Byte)(171)))),
																								   new Prodige.Drawing.Styles.GradientColor(0.5F, System.Drawing.Color.FromArgb(((System.Byte)(3)), ((System.Byte)(84)), ((System.Byte)(111)))),
																								   new Prodige.Drawing.Styles.GradientColor(0.5F, System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(72)), ((System.Byte)(86)))),
																								   new Prodige.Drawing.Styles.GradientColor(1F, System.Drawing.Color.FromArgb(((System.Byte)(1)), ((System.Byte)(55)), ((System.Byte)(67))))});
			// 
			// Styles
			// 
			this.Styles.Add(new Prodige.Drawing.Styles.Style("normal", stroke1, linearGradientFill1, null, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("text", null, new Prodige.Drawing.Styles.SolidFill(0F), textAppearance1, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("smallText", null, new Prodige.Drawing.Styles.SolidFill(0F), textAppearance2, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("mouse_over", stroke2, linearGradientFill2, null, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("mouse_down", stroke3, linearGradientFill3, null, null));
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}
		#endregion

		#region Handlers
		private void background_Click(object sender, Prodige.Drawing.InputEventArgs e)
		{
		}

		#endregion

		#region Styling code
		private void background_MouseDown(object sender, Prodige.Drawing.ElementMouseEventArgs e)
		{
			this.background.Style = "mouse_down";
		}						
		
		private void background_MouseLeave(object sender, Prodige.Drawing.InputEventArgs e)
		{
			this.background.Style = "normal";
		}

		private void background_MouseMove(object sender, Prodige.Drawing.ElementMouseEventArgs e)
		{
			// Hover styling applies only while no mouse button is held, so a pressed button keeps
			// mouse_down while the mouse moves.
			if(e.Button == System.Windows.Forms.MouseButtons.None)
			{
				this.background.Style = "mouse_over";
			}
			
		}

		private void SystemButton_MouseHover(object sender, Prodige.Drawing.InputEventArgs e)
		{
			this.background.Style = "mouse_over";
		}
		#endregion

		#region Layout code

		protected override bool SetBoundsCore(Prodige.Drawing.FRectangle newBounds, Prodige.Drawing.BoundsChanges changes)
		{
			return _layoutBuilder.SetBoundsCore(newBounds, changes);
		}

		protected override Prodige.Drawing.FRectangle GetBoundsCore()
		{
			// Before the first SetBoundsCore the builder holds an empty rectangle, so the base
			// class bounds are used.
			if(_layoutBuilder.Bounds.IsEmpty)
				return base.GetBoundsCore ();

			return _layoutBuilder.Bounds;
		}

		#endregion
	}
}
