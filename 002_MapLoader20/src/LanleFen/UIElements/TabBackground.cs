/*
 * Draws a tab background from two filled rectangles and two horizontal lines, then hands bounds
 * changes to a LayoutBuilder over this picture. Each element carries a LayoutAnchor in its Tag.
 */
using System;
using System.Drawing;
using Prodige.Drawing;
using Prodige.Drawing.Styles;

namespace LanleFen.UIElements
{
	public class TabBackground : Picture
	{
		private Prodige.Drawing.Rectangle rectangle1;
		private Prodige.Drawing.Rectangle rectangle2;
		private Polyline polyline1;
		private Polyline polyline2;
		private LayoutBuilder _layoutBuilder;

		public TabBackground()
		{		
			InitializeComponent();
			
			// The anchors come after InitializeComponent, which creates these elements; earlier
			// the fields are still null.
			rectangle1.Tag = new LayoutAnchor(true, true, true, true);
			rectangle2.Tag = new LayoutAnchor(true, true, true, true);
			polyline1.Tag = new LayoutAnchor(true, true, true, true);
			// Unlike the other three, this line's second anchor flag is false.
			polyline2.Tag = new LayoutAnchor(true, false, true, true);

			_layoutBuilder = new LayoutBuilder(this);
		}

		public void FitToCanvas()
		{
			// Only widths follow the canvas; heights and vertical positions keep their designer
			// values.
			rectangle1.Width = GetCanvas().Width;
			rectangle2.Width = GetCanvas().Width;
			polyline1.Width = GetCanvas().Width;
			polyline2.Width = GetCanvas().Width;
		}

		private void InitializeComponent()
		{
			Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke(Color.FromArgb(0x22, 0x22, 0x22));
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill1 = new Prodige.Drawing.Styles.LinearGradientFill();
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill2 = new Prodige.Drawing.Styles.LinearGradientFill();
			Prodige.Drawing.Styles.Stroke stroke2 = new Prodige.Drawing.Styles.Stroke(linearGradientFill2);
			Prodige.Drawing.Styles.TextAppearance textAppearance1 = new Prodige.Drawing.Styles.TextAppearance(Color.Black);
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill3 = new Prodige.Drawing.Styles.LinearGradientFill();
			this.rectangle1 = new Prodige.Drawing.Rectangle();
			this.rectangle2 = new Prodige.Drawing.Rectangle();
			this.polyline1 = new Prodige.Drawing.Polyline();
			this.polyline2 = new Prodige.Drawing.Polyline();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// rectangle1
			// 
			this.rectangle1.Location = new Prodige.Drawing.Vector(0F, 0F);
			this.rectangle1.Size = new Prodige.Drawing.FSize(694F, 495F);
			this.rectangle1.Style = "top_background";
			// 
			// rectangle2
			// 
			this.rectangle2.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
			this.rectangle2.Location = new Prodige.Drawing.Vector(0F, 55F);
			this.rectangle2.Size = new Prodige.Drawing.FSize(694F, 441F);
			this.rectangle2.Style = "main_background";
			// 
			// polyline1
			// 
			this.polyline1.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
			this.polyline1.Points.AddRange(new Prodige.Drawing.Vector[] {
																			new Prodige.Drawing.Vector(1F, 55F),
																			new Prodige.Drawing.Vector(693F, 55F)});
			this.polyline1.Style = "stroke_left";
			// 
			// polyline2
			// 
			this.polyline2.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
			this.polyline2.Points.AddRange(new Prodige.Drawing.Vector[] {
																			new Prodige.Drawing.Vector(1F, 495F),
																			new Prodige.Drawing.Vector(693F, 495F)});
			this.polyline2.Style = "stroke_left";
			// 
			// this
			// 
			this.Elements.AddRange(new Prodige.Drawing.Element[] {
																	 this.rectangle1,
																	 this.rectangle2,
																	 this.polyline1,
																	 this.polyline2});
			stroke1.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			stroke1.Width = 1F;
			linearGradientFill1.Angle = 180F;
			linearGradientFill1.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(93)), ((System.Byte)(93)), ((System.Byte)(82)));
			linearGradientFill1.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(70)), ((System.Byte)(70)), ((System.Byte)(62)));
			linearGradientFill2.Angle = 180F;
			linearGradientFill2.EndColor = System.Drawing.Color.DimGray;
			linearGradientFill2.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(49)), ((System.Byte)(48)), ((System.Byte)(42)));
			stroke2.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			stroke2.Width = 1F;
			textAppearance1.ClipToBounds = true;
			textAppearance1.FaceName = "Nokia Sans";
			textAppearance1.HorizontalAlignment = System.Drawing.StringAlignment.Near;
			textAppearance1.IncludeTrailingSpaces = false;
			textAppearance1.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			textAppearance1.Size = 9F;
			textAppearance1.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
			textAppearance1.VerticalAlignment = System.Drawing.StringAlignment.Center;
			textAppearance1.Wrap = false;
			linearGradientFill3.Angle = 90F;
			linearGradientFill3.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(84)), ((System.Byte)(83)), ((System.Byte)(74)));
			linearGradientFill3.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(49)), ((System.Byte)(48)), ((System.Byte)(42)));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("top_background", stroke1, linearGradientFill1, null, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("stroke_left", stroke2, null, null, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("text", null, null, textAppearance1, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("main_background", null, linearGradientFill3, null, null));
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}

		protected override bool SetBoundsCore(FRectangle newBounds, BoundsChanges changes)
		{
			return _layoutBuilder.SetBoundsCore(newBounds, changes);
		}

		protected override FRectangle GetBoundsCore()
		{
			// While the builder holds no bounds yet, the base bounds are reported instead.
			if (_layoutBuilder.Bounds.IsEmpty == true)
			{
				return base.GetBoundsCore ();
			}
			else
			{
				return _layoutBuilder.Bounds;
			}
		}
	}
}
