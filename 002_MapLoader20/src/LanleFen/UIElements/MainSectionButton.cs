/*
 * Draws a 56 by 56 rounded section button from a background rectangle, an icon image and three
 * shine paths, and changes its look by assigning named styles to those elements. The static
 * _active field is shared by every instance, so a click makes the clicked button active and moves
 * the previously active one back to its inactive look. Bounds requests are passed to a
 * LayoutBuilder built over the anchored elements.
 */
using System.Collections.Generic;
using Prodige.Drawing;
using Prodige.Drawing.Styles;

namespace LanleFen.UIElements
{
	public class MainSectionButton : Prodige.Drawing.Picture
	{
		public MainSectionButton()
		{
			this.InitializeComponent();
			// Must run after InitializeComponent, because it tags the elements that
			// InitializeComponent creates.
			this.InitializeLayout();
			// During construction _active is never this instance, so a new button always starts in
			// the inactive look, replacing the designer's "button_active".
			this.SetStyleNormal();
		}

		public void SetImage(string image_name)
		{
			// The name must be a key registered in ImageDataObjects, which are "maps_icon" and
			// "voices_icon".
			this.image1.ImageData = image_name;
		}

		private void InitializeLayout()
		{
			this.background.Tag = new LayoutAnchor(true, true, true, true);
			this.topShine.Tag = new LayoutAnchor(true, true, true, false);
			this.leftShine.Tag = new LayoutAnchor(true, true, false, true);
			this.rightShine.Tag = new LayoutAnchor(false, true, true, true);
			this.image1.Tag = new LayoutAnchor(false, true, true, true);
			this._layoutBuilder = new LayoutBuilder(this);
		}

		private void InitializeComponent()
		{
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill1 = new Prodige.Drawing.Styles.LinearGradientFill();
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill2 = new Prodige.Drawing.Styles.LinearGradientFill();
			Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(131, 184, 205, 216));
			Prodige.Drawing.Styles.TextAppearance textAppearance1 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainSectionButton));
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill3 = new Prodige.Drawing.Styles.LinearGradientFill();
			Prodige.Drawing.Styles.TextAppearance textAppearance2 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
			Prodige.Drawing.Styles.Stroke stroke2 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(0, 69, 106));
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill4 = new Prodige.Drawing.Styles.LinearGradientFill();
			Prodige.Drawing.Styles.TextAppearance textAppearance3 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
			Prodige.Drawing.Styles.Stroke stroke3 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(130, 130, 130));
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill5 = new Prodige.Drawing.Styles.LinearGradientFill();
			Prodige.Drawing.Styles.TextAppearance textAppearance4 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
			Prodige.Drawing.Styles.Stroke stroke4 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(130, 130, 130));
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill6 = new Prodige.Drawing.Styles.LinearGradientFill();
			Prodige.Drawing.Styles.TextAppearance textAppearance5 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.FromArgb(178, 255, 255, 255));
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill7 = new Prodige.Drawing.Styles.LinearGradientFill();
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill8 = new Prodige.Drawing.Styles.LinearGradientFill();
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill9 = new Prodige.Drawing.Styles.LinearGradientFill();
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill10 = new Prodige.Drawing.Styles.LinearGradientFill();
			this.topShine = new Prodige.Drawing.Path();
			this.leftShine = new Prodige.Drawing.Path();
			this.image1 = new Prodige.Drawing.Image();
			this.background = new Prodige.Drawing.Rectangle();
			this.rightShine = new Prodige.Drawing.Path();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.topShine.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
			this.topShine.Enabled = false;
			linearGradientFill1.Angle = 90F;
			linearGradientFill1.EndColor = System.Drawing.Color.FromArgb(0, 255, 255, 255);
			linearGradientFill1.EndOpacity = 0F;
			linearGradientFill1.StartColor = System.Drawing.Color.White;
			this.topShine.Fill = linearGradientFill1;
			this.topShine.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(36.85517F, 0.4F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(42F, 0.4F, Prodige.Drawing.PointType.Arc),
            new Prodige.Drawing.PathPoint(47.5F, 4.00212F, Prodige.Drawing.PointType.Line),
            new Prodige.Drawing.PathPoint(47.5F, 4.00212F),
            new Prodige.Drawing.PathPoint(37.44386F, 4.00212F),
            new Prodige.Drawing.PathPoint(9.5F, 4.00212F),
            new Prodige.Drawing.PathPoint(8.5F, 4.00212F),
            new Prodige.Drawing.PathPoint(8.5F, 3.955032F, Prodige.Drawing.PointType.Arc),
            new Prodige.Drawing.PathPoint(14F, 0.4F, Prodige.Drawing.PointType.Line),
            new Prodige.Drawing.PathPoint(19.159F, 0.4F, Prodige.Drawing.PointType.Close)});
			stroke1.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			stroke1.Width = 0.5F;
			this.topShine.Stroke = stroke1;
			this.leftShine.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
			this.leftShine.Enabled = false;
			this.leftShine.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(5.268088F, 16.70856F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(5.268088F, 49.5F),
            new Prodige.Drawing.PathPoint(0.2F, 42.5F, Prodige.Drawing.PointType.Arc),
            new Prodige.Drawing.PathPoint(0.2F, 38F, Prodige.Drawing.PointType.Line),
            new Prodige.Drawing.PathPoint(0.2F, 38F),
            new Prodige.Drawing.PathPoint(0.2F, 20.5F),
            new Prodige.Drawing.PathPoint(0.2F, 11F, Prodige.Drawing.PointType.Arc),
            new Prodige.Drawing.PathPoint(5.268088F, 6.5F, Prodige.Drawing.PointType.Line),
            new Prodige.Drawing.PathPoint(5.268088F, 6.5F, Prodige.Drawing.PointType.Close)});
			this.leftShine.Style = "leftShine";
			this.image1.ImageData = "maps_icon";
			this.image1.Location = new Prodige.Drawing.Vector(9.462936F, 9F);
			this.image1.Size = new Prodige.Drawing.FSize(38F, 38F);
			this.background.CornerRadii = new Prodige.Drawing.Radii(20F, 20F);
			this.background.Location = new Prodige.Drawing.Vector(0F, 0F);
			this.background.Size = new Prodige.Drawing.FSize(56F, 56F);
			this.background.Style = "button_active";
			this.rightShine.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
			this.rightShine.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(55.75158F, 16.40411F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(55.75158F, 49.19555F),
            new Prodige.Drawing.PathPoint(50.68349F, 42.19555F, Prodige.Drawing.PointType.Arc),
            new Prodige.Drawing.PathPoint(50.68349F, 37.69555F, Prodige.Drawing.PointType.Line),
            new Prodige.Drawing.PathPoint(50.68349F, 37.69555F),
            new Prodige.Drawing.PathPoint(50.68349F, 20.19554F),
            new Prodige.Drawing.PathPoint(50.68349F, 10.69554F, Prodige.Drawing.PointType.Arc),
            new Prodige.Drawing.PathPoint(55.75158F, 6.195545F, Prodige.Drawing.PointType.Line),
            new Prodige.Drawing.PathPoint(55.75158F, 6.195545F, Prodige.Drawing.PointType.Close)});
			this.rightShine.Rotation = 180F;
			this.rightShine.Style = "rightShine";
			this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.background,
            this.image1,
            this.leftShine,
            this.topShine,
            this.rightShine});
			this.ImageDataObjects.Add(new Prodige.Drawing.ImageData("maps_icon", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects")))));
			this.ImageDataObjects.Add(new Prodige.Drawing.ImageData("voices_icon", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects1")))));
			linearGradientFill2.Angle = 0F;
			linearGradientFill2.EndColor = System.Drawing.Color.FromArgb(255, 255, 255);
			linearGradientFill2.StartColor = System.Drawing.Color.FromArgb(0, 69, 106);
			textAppearance1.ClipToBounds = true;
			textAppearance1.FaceName = "Tahoma";
			textAppearance1.FontStyle = System.Drawing.FontStyle.Bold;
			textAppearance1.HorizontalAlignment = System.Drawing.StringAlignment.Center;
			textAppearance1.IncludeTrailingSpaces = false;
			textAppearance1.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			textAppearance1.Size = 9F;
			textAppearance1.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
			textAppearance1.VerticalAlignment = System.Drawing.StringAlignment.Center;
			textAppearance1.Wrap = true;
			stroke2.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			stroke2.Width = 0.5F;
			linearGradientFill3.Angle = 90F;
			linearGradientFill3.EndColor = System.Drawing.Color.FromArgb(0, 69, 106);
			linearGradientFill3.StartColor = System.Drawing.Color.FromArgb(94, 141, 167);
			textAppearance2.FaceName = "Tahoma";
			textAppearance2.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			textAppearance2.Size = 12F;
			stroke3.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			stroke3.Width = 0.5F;
			linearGradientFill4.Angle = 90F;
			linearGradientFill4.EndColor = System.Drawing.Color.FromArgb(139, 153, 163);
			linearGradientFill4.StartColor = System.Drawing.Color.Gainsboro;
			textAppearance3.FaceName = "Tahoma";
			textAppearance3.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			textAppearance3.Size = 12F;
			stroke4.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			stroke4.Width = 0.5F;
			linearGradientFill5.Angle = 90F;
			linearGradientFill5.EndColor = System.Drawing.Color.Gainsboro;
			linearGradientFill5.StartColor = System.Drawing.Color.FromArgb(139, 153, 163);
			textAppearance4.FaceName = "Tahoma";
			textAppearance4.FillVisible = true;
			textAppearance4.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			textAppearance4.Size = 12F;
			linearGradientFill6.EndColor = System.Drawing.Color.FromArgb(0, 255, 255, 255);
			linearGradientFill6.EndOpacity = 0F;
			linearGradientFill6.StartColor = System.Drawing.Color.FromArgb(139, 153, 163);
			linearGradientFill7.EndColor = System.Drawing.Color.FromArgb(0, 255, 255, 255);
			linearGradientFill7.EndOpacity = 0F;
			linearGradientFill7.StartColor = System.Drawing.Color.FromArgb(0, 69, 106);
			linearGradientFill8.Angle = 180F;
			linearGradientFill8.EndColor = System.Drawing.Color.FromArgb(139, 153, 163);
			linearGradientFill8.StartColor = System.Drawing.Color.FromArgb(0, 255, 255, 255);
			linearGradientFill8.StartOpacity = 0F;
			linearGradientFill9.Angle = 180F;
			linearGradientFill9.EndColor = System.Drawing.Color.FromArgb(0, 69, 106);
			linearGradientFill9.StartColor = System.Drawing.Color.FromArgb(0, 255, 255, 255);
			linearGradientFill9.StartOpacity = 0F;
			this.Styles.Add(new Prodige.Drawing.Styles.Style("background", new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.SolidFill(0F)), linearGradientFill2, textAppearance1));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("button_active", stroke2, linearGradientFill3, textAppearance2));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("button_inactive_over", stroke3, linearGradientFill4, textAppearance3));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("button_inactive", stroke4, linearGradientFill5, textAppearance4));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("leftShine_inactive", null, linearGradientFill6, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("leftShine", null, linearGradientFill7, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("rightShine_inactive", null, linearGradientFill8, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("rightShine", null, linearGradientFill9, null));
			this.background.MouseEnter += new Prodige.Drawing.InputEventHandler(this.background_MouseEnter);
			this.background.MouseLeave += new Prodige.Drawing.InputEventHandler(this.background_MouseLeave);
			this.background.MouseHover += new Prodige.Drawing.InputEventHandler(this.background_MouseHover);
			this.Click += new Prodige.Drawing.InputEventHandler(this.MainSectionButton_Click);
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}

		protected override bool SetBoundsCore(FRectangle newBounds, BoundsChanges changes)
		{
			return this._layoutBuilder.SetBoundsCore(newBounds, changes);
		}

		protected override FRectangle GetBoundsCore()
		{
			// Empty builder bounds fall back to the base bounds.
			if (this._layoutBuilder.Bounds.IsEmpty)
			{
				return base.GetBoundsCore();
			}
			else
			{
				return this._layoutBuilder.Bounds;
			}
		}

		private void SetStyleNormal()
		{
			if (MainSectionButton._active == this)
			{
				this.background.Style = "button_active";
				this.rightShine.Style = "rightShine";
				this.leftShine.Style = "leftShine";
			}
			else
			{
				this.background.Style = "button_inactive";
				this.rightShine.Style = "rightShine_inactive";
				this.leftShine.Style = "leftShine_inactive";
			}
		}

		/// <summary>
		/// Only an inactive button changes on hover, to "button_inactive_over"; the active button
		/// keeps its active styles.
		/// </summary>
		private void SetStyleHover()
		{
			if (MainSectionButton._active == this)
			{
				this.background.Style = "button_active";
				this.rightShine.Style = "rightShine";
				this.leftShine.Style = "leftShine";
			}
			else
			{
				this.background.Style = "button_inactive_over";
				this.rightShine.Style = "rightShine_inactive";
				this.leftShine.Style = "leftShine_inactive";
			}
		}

		private void MainSectionButton_Click(object sender, Prodige.Drawing.InputEventArgs e)
		{
			MainSectionButton old_active = MainSectionButton._active;
			// _active is set before restyling, so the old button takes the inactive branch;
			// clicking the active button again restyles it as active twice.
			MainSectionButton._active = this;
			this.SetStyleNormal();
			if (old_active != null)
				old_active.SetStyleNormal();
		}

		private void background_MouseLeave(object sender, Prodige.Drawing.InputEventArgs e)
		{
			this.SetStyleNormal();
		}

		private void background_MouseHover(object sender, Prodige.Drawing.InputEventArgs e)
		{
			this.SetStyleHover();
		}

		private void background_MouseEnter(object sender, Prodige.Drawing.InputEventArgs e)
		{
			this.SetStyleHover();
		}

        private LayoutBuilder _layoutBuilder;
		/// <summary>
		/// Static, so at most one button in the process is active at a time.
		/// </summary>
		private static MainSectionButton _active;
		private Prodige.Drawing.Path topShine;
		private Prodige.Drawing.Path leftShine;
		private Prodige.Drawing.Image image1;
		private Prodige.Drawing.Rectangle background;
		private Prodige.Drawing.Path rightShine;
	}
}
