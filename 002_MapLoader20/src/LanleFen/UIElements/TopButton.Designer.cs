#region Using directives

using System.Diagnostics;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using System;
using System.Collections.Generic;

using Stopwatch = System.Diagnostics.Stopwatch;

using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

#endregion

namespace LanleFen.UIElements
{
	public class TopButton : Picture
    {
        private LayoutBuilder _layoutBuilder;
        private uint _idx;
        private static TopButton _active = null;
        private Prodige.Drawing.Path background;
        private Prodige.Drawing.Polyline polyline1;
        private void InitializeLayout()
        {
            background.Tag = new LayoutAnchor(true, true, false, true);
            polyline1.Tag = new LayoutAnchor(true, true, false, true);
            _layoutBuilder = new LayoutBuilder(this);
        }
        public TopButton(MLAPI.InetItemBase tag)
        {
            InitializeComponent();
            InitializeLayout();
            _tag = tag;
            background.TextAppearance.FaceName = Program.FontName(Program.MLFonts.MLFont_Bold);
        }

        public TopButton(MLAPI.InetItemBase tag, bool active, uint idx)
        {
            InitializeComponent();
            InitializeLayout();
            _tag = tag;
            _idx = idx;
            if (active)
                _active = this;
            background.TextAppearance.FaceName = Program.FontName(Program.MLFonts.MLFont_Bold);
            SetStyleNormal();
            background.Text = tag.Name();
            HandleLine();
        }

        private void InitializeComponent()
        {
            TextAppearance style_background_textAppearance = new TextAppearance(System.Drawing.Color.White);
            Stroke polyline1_stroke = new Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(48)))), ((int)(((byte)(42))))));
            Stroke style_background_stroke = new Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(105)))), ((int)(((byte)(105)))), ((int)(((byte)(105))))));
            LinearGradientFill style_background_fill = new Prodige.Drawing.Styles.LinearGradientFill();
            TextAppearance style_button_active_textAppearance = new TextAppearance(System.Drawing.Color.White);
            Stroke style_button_active_stroke = new Stroke(System.Drawing.Color.DimGray);
            LinearGradientFill style_button_active_fill = new Prodige.Drawing.Styles.LinearGradientFill();
            TextAppearance style_button_inactive_over_textAppearance = new TextAppearance(System.Drawing.Color.White);
            Stroke style_button_inactive_over_stroke = new Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(130)))), ((int)(((byte)(130))))));
            LinearGradientFill style_button_inactive_over_fill = new Prodige.Drawing.Styles.LinearGradientFill();
            TextAppearance background_textAppearance = new TextAppearance(System.Drawing.Color.White);
            Stroke style_button_inactive_stroke = new Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(67)))), ((int)(((byte)(66)))), ((int)(((byte)(59))))));
            TextAppearance style_button_inactive_textAppearance = new TextAppearance(System.Drawing.Color.FromArgb(((int)(((byte)(178)))), ((int)(((byte)(158)))), ((int)(((byte)(153)))), ((int)(((byte)(151))))));
            LinearGradientFill style_leftShine_inactive_fill = new Prodige.Drawing.Styles.LinearGradientFill();
            LinearGradientFill style_leftShine_active_fill = new Prodige.Drawing.Styles.LinearGradientFill();
            LinearGradientFill style_rightShine_inactive_fill = new Prodige.Drawing.Styles.LinearGradientFill();
            LinearGradientFill style_rightShine_active_fill = new Prodige.Drawing.Styles.LinearGradientFill();
            this.background = new Prodige.Drawing.Path();
            this.polyline1 = new Prodige.Drawing.Polyline();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.background.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(26F, 0F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(111.5F, 0F),
            new Prodige.Drawing.PathPoint(111.5F, 0F, Prodige.Drawing.PointType.ControlTwo),
            new Prodige.Drawing.PathPoint(112.5F, 0F, Prodige.Drawing.PointType.End),
            new Prodige.Drawing.PathPoint(113.125F, 1F),
            new Prodige.Drawing.PathPoint(133.5F, 28.5F),
            new Prodige.Drawing.PathPoint(134.5F, 30F, Prodige.Drawing.PointType.ControlTwo),
            new Prodige.Drawing.PathPoint(138F, 30F, Prodige.Drawing.PointType.End),
            new Prodige.Drawing.PathPoint(138F, 30F),
            new Prodige.Drawing.PathPoint(0F, 30F),
            new Prodige.Drawing.PathPoint(1.6F, 30F, Prodige.Drawing.PointType.ControlTwo),
            new Prodige.Drawing.PathPoint(3F, 28.5F, Prodige.Drawing.PointType.End),
            new Prodige.Drawing.PathPoint(3F, 28.5F),
            new Prodige.Drawing.PathPoint(24.5F, 1.125F, Prodige.Drawing.PointType.Close, true),
            new Prodige.Drawing.PathPoint(25F, 0F, Prodige.Drawing.PointType.ControlTwo),
            new Prodige.Drawing.PathPoint(26F, 0F, Prodige.Drawing.PointType.End),
            new Prodige.Drawing.PathPoint(26F, 0F, Prodige.Drawing.PointType.None, true)});
            this.background.Style = "button_inactive";
            this.background.Text = "Europe";
            background_textAppearance.FaceName = "Nokia Standard Multiscript";
            background_textAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            background_textAppearance.Size = 14F;
            background_textAppearance.SizeUnit = System.Drawing.GraphicsUnit.Pixel;
            this.background.TextAppearance = background_textAppearance;
            this.background.MouseEnter += new Prodige.Drawing.InputEventHandler(this.background_MouseEnter);
            this.background.MouseLeave += new Prodige.Drawing.InputEventHandler(this.background_MouseLeave);
            this.background.MouseHover += new Prodige.Drawing.InputEventHandler(this.background_MouseHover);
            this.polyline1.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
            this.polyline1.Enabled = false;
            this.polyline1.Points.AddRange(new Prodige.Drawing.Vector[] {
            new Prodige.Drawing.Vector(2F, 30F),
            new Prodige.Drawing.Vector(133F, 30F)});
            polyline1_stroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            polyline1_stroke.Width = 1F;
            this.polyline1.Stroke = polyline1_stroke;
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.background,
            this.polyline1});
            style_background_stroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            style_background_stroke.Width = 1F;
            style_background_fill.Angle = 270F;
            style_background_fill.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(67)))), ((int)(((byte)(66)))), ((int)(((byte)(59)))));
            style_background_fill.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(48)))), ((int)(((byte)(42)))));
            style_background_textAppearance.ClipToBounds = true;
            style_background_textAppearance.FaceName = "Nokia Sans";
            style_background_textAppearance.HorizontalAlignment = System.Drawing.StringAlignment.Center;
            style_background_textAppearance.IncludeTrailingSpaces = false;
            style_background_textAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            style_background_textAppearance.Size = 14F;
            style_background_textAppearance.SizeUnit = System.Drawing.GraphicsUnit.Pixel;
            style_background_textAppearance.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            style_background_textAppearance.VerticalAlignment = System.Drawing.StringAlignment.Center;
            style_background_textAppearance.Wrap = true;
            style_button_active_stroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            style_button_active_stroke.Width = 1F;
            style_button_active_fill.Angle = 90F;
            style_button_active_fill.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(48)))), ((int)(((byte)(42)))));
            style_button_active_fill.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(67)))), ((int)(((byte)(66)))), ((int)(((byte)(59)))));
            style_button_active_textAppearance.FaceName = "Nokia Sans";
            style_button_active_textAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            style_button_active_textAppearance.Size = 14F;
            style_button_active_textAppearance.SizeUnit = System.Drawing.GraphicsUnit.Pixel;
            style_button_inactive_over_stroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            style_button_inactive_over_stroke.Width = 0.5F;
            style_button_inactive_over_fill.Angle = 90F;
            style_button_inactive_over_fill.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(139)))), ((int)(((byte)(153)))), ((int)(((byte)(163)))));
            style_button_inactive_over_fill.StartColor = System.Drawing.Color.Gainsboro;
            style_button_inactive_over_textAppearance.FaceName = "Tahoma";
            style_button_inactive_over_textAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            style_button_inactive_over_textAppearance.Size = 12F;
            style_button_inactive_stroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            style_button_inactive_stroke.Width = 1F;
            style_button_inactive_textAppearance.FaceName = "Nokia Sans";
            style_button_inactive_textAppearance.FillVisible = true;
            style_button_inactive_textAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            style_button_inactive_textAppearance.Size = 14F;
            style_button_inactive_textAppearance.SizeUnit = System.Drawing.GraphicsUnit.Pixel;
            style_leftShine_inactive_fill.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            style_leftShine_inactive_fill.EndOpacity = 0F;
            style_leftShine_inactive_fill.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(139)))), ((int)(((byte)(153)))), ((int)(((byte)(163)))));
            style_leftShine_active_fill.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            style_leftShine_active_fill.EndOpacity = 0F;
            style_leftShine_active_fill.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(69)))), ((int)(((byte)(106)))));
            style_rightShine_inactive_fill.Angle = 180F;
            style_rightShine_inactive_fill.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            style_rightShine_inactive_fill.EndOpacity = 0F;
            style_rightShine_inactive_fill.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(139)))), ((int)(((byte)(153)))), ((int)(((byte)(163)))));
            style_rightShine_active_fill.Angle = 180F;
            style_rightShine_active_fill.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            style_rightShine_active_fill.EndOpacity = 0F;
            style_rightShine_active_fill.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(69)))), ((int)(((byte)(106)))));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("background", style_background_stroke, style_background_fill, style_background_textAppearance, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("button_active", style_button_active_stroke, style_button_active_fill, style_button_active_textAppearance, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("button_inactive_over", style_button_inactive_over_stroke, style_button_inactive_over_fill, style_button_inactive_over_textAppearance, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("button_inactive", style_button_inactive_stroke, new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(((int)(((byte)(67)))), ((int)(((byte)(66)))), ((int)(((byte)(59)))))), style_button_inactive_textAppearance, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("leftShine_inactive", null, style_leftShine_inactive_fill, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("leftShine", null, style_leftShine_active_fill, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("rightShine_inactive", null, style_rightShine_inactive_fill, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("rightShine", null, style_rightShine_active_fill, null, null));
            this.Click += new Prodige.Drawing.InputEventHandler(this.TopRegionButton_Click);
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

        public uint Index()
        {
            return (_idx);
        }

        private void SetStyleNormal()
        {
            if (_active == this)
                background.Style = "button_active";
            else
                background.Style = "button_inactive";
        }
        private void SetStyleHover()
        {
            if (_active == this)
                background.Style = "button_active";
            else
                background.Style = "button_inactive_over";
        }

        private void TopRegionButton_Click(object sender, InputEventArgs e)
        {
            TopButton oldActive = _active;
            _active = this;
            SetStyleNormal();
            oldActive?.SetStyleNormal();
            HandleLine();
            oldActive?.HandleLine();
            Invalidate();
            oldActive?.Invalidate();
        }

        private MLAPI.InetItemBase _tag = null;
        public MLAPI.InetItemBase Tag
        {
            get
            {
                return (_tag);
            }
        }



        public void HandleLine()
        {
            polyline1.Visible = _active == this;
            polyline1.Bottom = background.Bottom;
            polyline1.Left = background.Left + 2;
        }

        private void background_MouseLeave(object sender, InputEventArgs e)
        {
            SetStyleNormal();
        }

        private void background_MouseHover(object sender, InputEventArgs e)
        {
            SetStyleHover();
        }

        private void background_MouseEnter(object sender, InputEventArgs e)
        {
            SetStyleHover();
        }
    }
}
