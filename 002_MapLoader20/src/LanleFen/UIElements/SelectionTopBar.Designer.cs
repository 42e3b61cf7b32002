#region Using directives

using System.Diagnostics;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using System.Collections.Generic;

using Stopwatch = System.Diagnostics.Stopwatch;

using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

#endregion

namespace LanleFen.UIElements
{
    public class SelectionTopBar : Picture
    {
        private Prodige.Drawing.Path middleFiller;
        private Prodige.Drawing.Rectangle title;
        private Prodige.Drawing.Polyline polyline1;
        private Prodige.Drawing.Polyline polyline2;
        private LayoutBuilder _layoutBuilder;

        public SelectionTopBar()
        {
            InitializeComponent();
            this.middleFiller.Tag = new LayoutAnchor(true, true, true, true);
            this.title.Tag = new LayoutAnchor(false, true, true, true);
            this.polyline1.Tag = new LayoutAnchor(true, true, true, true);
            this.polyline2.Tag = new LayoutAnchor(true, true, true, true);
            _layoutBuilder = new LayoutBuilder(this);
            title.Text = Program.GetString("SELECTEDMAPS");
            title.TextAppearance.RightToLeft = Program.RightToLeft();
            Program.SetStyleFont(this.Styles["text"], Program.MLFonts.MLFont_Bold);
        }
        private void InitializeComponent()
        {
            TextAppearance textAppearance1 = new TextAppearance();
            Stroke polyline1_stroke = new Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(222)))), ((int)(((byte)(222))))));
            Stroke polyline2_stroke = new Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(133)))), ((int)(((byte)(133)))), ((int)(((byte)(125))))));
            TextAppearance style_text_textAppearance = new TextAppearance(System.Drawing.Color.Black);
            LinearGradientFill style_background_fill = new Prodige.Drawing.Styles.LinearGradientFill();
            this.middleFiller = new Prodige.Drawing.Path();
            this.title = new Prodige.Drawing.Rectangle();
            this.polyline1 = new Prodige.Drawing.Polyline();
            this.polyline2 = new Prodige.Drawing.Polyline();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.middleFiller.DrawAction = Prodige.Drawing.ShapeDrawAction.FillStroke;
            this.middleFiller.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(0F, 0F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(220F, 0F),
            new Prodige.Drawing.PathPoint(220F, 18F),
            new Prodige.Drawing.PathPoint(0F, 18F)});
            this.middleFiller.Style = "background";
            this.title.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
            this.title.Location = new Prodige.Drawing.Vector(2F, 0.8192062F);
            this.title.Size = new Prodige.Drawing.FSize(217F, 17F);
            this.title.Stroke = new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.SolidFill(0F));
            this.title.Style = "text";
            this.title.Text = "Title";
            textAppearance1.FillVisible = true;
            this.title.TextAppearance = textAppearance1;
            this.polyline1.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
            this.polyline1.Points.AddRange(new Prodige.Drawing.Vector[] {
            new Prodige.Drawing.Vector(220F, 0F),
            new Prodige.Drawing.Vector(0F, 0F)});
            polyline1_stroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            polyline1_stroke.Width = 1F;
            this.polyline1.Stroke = polyline1_stroke;
            this.polyline2.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
            this.polyline2.Points.AddRange(new Prodige.Drawing.Vector[] {
            new Prodige.Drawing.Vector(220F, 18F),
            new Prodige.Drawing.Vector(0F, 18F)});
            polyline2_stroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            polyline2_stroke.Width = 1F;
            this.polyline2.Stroke = polyline2_stroke;
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.middleFiller,
            this.title,
            this.polyline1,
            this.polyline2});
            style_text_textAppearance.ClipToBounds = true;
            style_text_textAppearance.FaceName = "Nokia Standard Multiscript";
            style_text_textAppearance.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            style_text_textAppearance.IncludeTrailingSpaces = false;
            style_text_textAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            style_text_textAppearance.Size = 9F;
            style_text_textAppearance.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            style_text_textAppearance.VerticalAlignment = System.Drawing.StringAlignment.Center;
            style_text_textAppearance.Wrap = false;
            style_background_fill.Angle = 90F;
            style_background_fill.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            style_background_fill.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(214)))), ((int)(((byte)(214)))), ((int)(((byte)(214)))));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("text", null, null, style_text_textAppearance, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("background", null, style_background_fill, null, null));
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        protected override bool SetBoundsCore(FRectangle newBounds, BoundsChanges changes)
        {
            return _layoutBuilder.SetBoundsCore(newBounds, changes);
        }

        protected override FRectangle GetBoundsCore()
        {
            if (_layoutBuilder.Bounds.IsEmpty)
                return base.GetBoundsCore();
            return _layoutBuilder.Bounds;
        }
    }
}
