/*
 * Draws a horizontal bar: a gradient-filled rectangle with a light line along its top edge and a
 * darker line along its bottom edge. The constructor anchors the three shapes and creates a
 * LayoutBuilder, which then handles every bounds read and write. FitToCanvas stretches the filler
 * to the canvas width.
 */
using System;
using Prodige.Drawing;
using System.Drawing;
using Prodige.Drawing.Styles;

namespace MapLoader20.UIElements
{
	public class FillTopBar : Picture
	{
		public FillTopBar()
		{
			InitializeComponent();

        middleFiller.Tag = new LayoutAnchor(true, true, true, true);
				polyline2.Tag = new LayoutAnchor(true, true, true, false);
				polyline3.Tag = new LayoutAnchor(true, true, false, true);

        _layoutBuilder = new LayoutBuilder (this);
		}

    public void FitToCanvas()
    {
      // GetCanvas is dereferenced here without a check, so call this only after the bar has been
      // placed on a canvas.
      middleFiller.Width = GetCanvas().Width;
    }

		#region Designer-generated code
		private Prodige.Drawing.Rectangle middleFiller;
		private Prodige.Drawing.Polyline polyline2;
		private Prodige.Drawing.Polyline polyline3;
		private LayoutBuilder _layoutBuilder;

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() 
		{
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill2 = new Prodige.Drawing.Styles.LinearGradientFill();
			Prodige.Drawing.Styles.Stroke stroke5 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(222)), ((System.Byte)(222)), ((System.Byte)(222))));
			Prodige.Drawing.Styles.Stroke stroke6 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(133)), ((System.Byte)(133)), ((System.Byte)(125))));
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill3 = new Prodige.Drawing.Styles.LinearGradientFill();
			Prodige.Drawing.Styles.Stroke stroke7 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(69)), ((System.Byte)(106))));
			Prodige.Drawing.Styles.TextAppearance textAppearance1 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.Black);
			this.middleFiller = new Prodige.Drawing.Rectangle();
			this.polyline2 = new Prodige.Drawing.Polyline();
			this.polyline3 = new Prodige.Drawing.Polyline();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// middleFiller
			// 
			this.middleFiller.DrawAction = Prodige.Drawing.ShapeDrawAction.FillAndStroke;
			linearGradientFill2.Angle = 90F;
			linearGradientFill2.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(200)), ((System.Byte)(200)), ((System.Byte)(200)));
			linearGradientFill2.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(214)), ((System.Byte)(214)), ((System.Byte)(214)));
			this.middleFiller.Fill = linearGradientFill2;
			this.middleFiller.Location = new Prodige.Drawing.Vector(0F, 0F);
			this.middleFiller.Size = new Prodige.Drawing.FSize(409.5F, 18F);
			this.middleFiller.Style = "background";
			// 
			// polyline2
			// 
			this.polyline2.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
			this.polyline2.Points.AddRange(new Prodige.Drawing.Vector[] {
																																		new Prodige.Drawing.Vector(409.5F, 0F),
																																		new Prodige.Drawing.Vector(0F, 0F)});
			stroke5.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			stroke5.Width = 1F;
			this.polyline2.Stroke = stroke5;
			// 
			// polyline3
			// 
			this.polyline3.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
			this.polyline3.Points.AddRange(new Prodige.Drawing.Vector[] {
																																		new Prodige.Drawing.Vector(409.5F, 18F),
																																		new Prodige.Drawing.Vector(0F, 18F)});
			stroke6.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			stroke6.Width = 1F;
			this.polyline3.Stroke = stroke6;
			// 
			// FillTopBar
			// 
			this.Elements.AddRange(new Prodige.Drawing.Element[] {
																												 this.middleFiller,
																												 this.polyline2,
																												 this.polyline3});
			linearGradientFill3.Angle = 90F;
			linearGradientFill3.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(129)), ((System.Byte)(146)), ((System.Byte)(154)));
			linearGradientFill3.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(47)), ((System.Byte)(90)), ((System.Byte)(101)));
			stroke7.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			stroke7.Width = 0.5F;
			textAppearance1.ClipToBounds = true;
			textAppearance1.FaceName = "Nokia Standard Multiscript";
			textAppearance1.HorizontalAlignment = System.Drawing.StringAlignment.Near;
			textAppearance1.IncludeTrailingSpaces = false;
			textAppearance1.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			textAppearance1.Size = 9F;
			textAppearance1.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
			textAppearance1.VerticalAlignment = System.Drawing.StringAlignment.Center;
			textAppearance1.Wrap = false;
			this.Styles.Add(new Prodige.Drawing.Styles.Style("background", null, linearGradientFill3, null, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("stroke_left", stroke7, null, null, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("text", null, null, textAppearance1, null));
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}
		#endregion

    protected override bool SetBoundsCore(Prodige.Drawing.FRectangle newBounds, Prodige.Drawing.BoundsChanges changes)
    {
      return _layoutBuilder.SetBoundsCore(newBounds, changes);
    }

    protected override Prodige.Drawing.FRectangle GetBoundsCore()
    {
      // An empty builder rectangle means no layout has been recorded yet, so the base bounds are
      // returned.
      if (_layoutBuilder.Bounds.IsEmpty)
      {
        return base.GetBoundsCore ();
      }
      return _layoutBuilder.Bounds;
    }
		#endregion
	}
}
