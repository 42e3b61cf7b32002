/*
 * A horizontal bar drawn as a gradient-filled rectangle with a one-pixel line along its top edge
 * and another along its bottom edge. The constructor tags each element with a LayoutAnchor, where
 * the two lines differ from the filler only in the third flag. It then passes itself to a
 * LayoutBuilder, which takes every bounds change and reports the bounds, falling back to the base
 * bounds while its own are empty.
 */
using Prodige.Drawing;
using Prodige.Drawing.Styles;

namespace LanleFen.UIElements
{
    public class FillTopBar : Picture
    {
        private Rectangle middleFiller;
        private Polyline polyline2;
        private Polyline polyline3;

        private LayoutBuilder _layoutBuilder;

        public FillTopBar()
        {
            InitializeComponent();

            middleFiller.Tag = new LayoutAnchor(true, true, true, true);
            polyline2.Tag = new LayoutAnchor(true, true, false, true);
            polyline3.Tag = new LayoutAnchor(true, true, false, true);

            _layoutBuilder = new LayoutBuilder(this);
        }

        public void FitToCanvas()
        {
            // Only the filler is widened; the two edge lines keep the 409.5 length set in
            // InitializeComponent.
            middleFiller.Width = GetCanvas().Width;
        }


        protected override bool SetBoundsCore(FRectangle newBounds, BoundsChanges changes)
        {
            return _layoutBuilder.SetBoundsCore(newBounds, changes);
        }

        protected override FRectangle GetBoundsCore()
        {
            if (_layoutBuilder.Bounds.IsEmpty)
            {
                return base.GetBoundsCore();
            }

            return _layoutBuilder.Bounds;            
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            LinearGradientFill middleFillerFill = new LinearGradientFill();
            Stroke topLineStroke = new Stroke(System.Drawing.Color.FromArgb(222, 222, 222));
            Stroke bottomLineStroke = new Stroke(System.Drawing.Color.FromArgb(133, 133, 125));
            LinearGradientFill backgroundFill = new LinearGradientFill();
            Stroke strokeLeftStroke = new Stroke(System.Drawing.Color.FromArgb(0, 69, 106));
            TextAppearance textTextAppearance = new TextAppearance(System.Drawing.Color.Black);
            this.middleFiller = new Rectangle();
            this.polyline2 = new Polyline();
            this.polyline3 = new Polyline();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // middleFiller
            // 
            this.middleFiller.DrawAction = ShapeDrawAction.Fill;
            middleFillerFill.Angle = 90f;
            middleFillerFill.EndColor = System.Drawing.Color.FromArgb(200, 200, 200);
            middleFillerFill.StartColor = System.Drawing.Color.FromArgb(214, 214, 214);
            this.middleFiller.Fill = middleFillerFill;
            this.middleFiller.Location = new Vector(0f, 0f);
            this.middleFiller.Size = new FSize(409.5f, 18f);
            this.middleFiller.Style = "background";
            // 
            // polyline2
            // 
            this.polyline2.DrawAction = ShapeDrawAction.Edge;
            this.polyline2.Points.AddRange(new Vector[] {
                new Vector(409.5f, 0f),
                new Vector(0f, 0f)});
            topLineStroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            topLineStroke.Width = 1f;
            this.polyline2.Stroke = topLineStroke;
            // 
            // polyline3
            // 
            this.polyline3.DrawAction = ShapeDrawAction.Edge;
            this.polyline3.Points.AddRange(new Vector[] {
                new Vector(409.5f, 18f),
                new Vector(0f, 18f)});
            bottomLineStroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            bottomLineStroke.Width = 1f;
            this.polyline3.Stroke = bottomLineStroke;
            // 
            // FillTopBar
            // 
            this.Elements.AddRange(new Element[] {
                this.middleFiller,
                this.polyline2,
                this.polyline3});
            backgroundFill.Angle = 90f;
            backgroundFill.EndColor = System.Drawing.Color.FromArgb(129, 146, 154);
            backgroundFill.StartColor = System.Drawing.Color.FromArgb(47, 90, 101);
            strokeLeftStroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            strokeLeftStroke.Width = 0.5f;
            textTextAppearance.ClipToBounds = true;
            textTextAppearance.FaceName = "Nokia Standard Multiscript";
            textTextAppearance.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            textTextAppearance.IncludeTrailingSpaces = false;
            textTextAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textTextAppearance.Size = 9f;
            textTextAppearance.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            textTextAppearance.VerticalAlignment = System.Drawing.StringAlignment.Center;
            textTextAppearance.Wrap = false;
            this.Styles.Add(new Style("background", ((Stroke)(null)), backgroundFill, ((TextAppearance)(null)), ((RenderAppearance)(null))));
            this.Styles.Add(new Style("stroke_left", strokeLeftStroke, ((Fill)(null)), ((TextAppearance)(null)), ((RenderAppearance)(null))));
            this.Styles.Add(new Style("text", ((Stroke)(null)), ((Fill)(null)), textTextAppearance, ((RenderAppearance)(null))));
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        #endregion

    }
}
