/*
 * Draws a rounded button labelled with the localized "CLEARMAPS" string, made of a background
 * rectangle and a text rectangle on top of it. Shared styles are applied to its Styles collection.
 * The two text styles are then set to 8-point wrapped text in the light application font. Mouse
 * events on the background switch between normal, hover and pressed styles. The text turns white
 * on hover or press and black otherwise. Bounds changes go entirely to a LayoutBuilder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using Prodige.Drawing.Animation;
using MapLoader20;
using Prodige.Drawing.Devices;

namespace MapLoader20.UIElements
{
    public class DeleteButton : Prodige.Drawing.Picture
    {
        private Prodige.Drawing.Rectangle background;
        private Prodige.Drawing.Rectangle rectangle1;

        public DeleteButton()
        {
            InitializeComponent();
            UI.Instance.ApplyStyles(new String[] { "button_mouse_over", "button_mouse_down", "button_normal", "text_white", "text_black" }, Styles);
            background.Tag = new LayoutAnchor(false, false, true, true, true, false);
            rectangle1.Tag = new LayoutAnchor(true, true, true, true);
            _layoutBuilder = new LayoutBuilder(this);
            // This replaces the fixed two-line text set in InitializeComponent with the localized
            // string.
            rectangle1.Text = Program.GetString("CLEARMAPS");
            using (Prodige.Drawing.Styles.TextAppearance ta = Styles["text_black"].TextAppearance) { ta.Size = 8; ta.Wrap = true; ta.FaceName = Program.FontName(Program.MLFonts.MLFONT_LIGHT); }
            using (Prodige.Drawing.Styles.TextAppearance ta = Styles["text_white"].TextAppearance) { ta.Size = 8; ta.Wrap = true; ta.FaceName = Program.FontName(Program.MLFonts.MLFONT_LIGHT); }
        }

        private void InitializeComponent()
        {
            Prodige.Drawing.Styles.TextAppearance textAppearance13 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
            Prodige.Drawing.Styles.TextAppearance textAppearance14 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
            this.rectangle1 = new Prodige.Drawing.Rectangle();
            this.background = new Prodige.Drawing.Rectangle();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // rectangle1
            // 
            this.rectangle1.DrawAction = Prodige.Drawing.ShapeDrawAction.FillText;
            this.rectangle1.Enabled = false;
            this.rectangle1.Location = new Prodige.Drawing.Vector(4F, 1F);
            this.rectangle1.Size = new Prodige.Drawing.FSize(80F, 35F);
            this.rectangle1.Style = "text_black";
            this.rectangle1.Text = "Clear all maps\r\non device";
            // 
            // background
            // 
            this.background.CornerRadii = new Prodige.Drawing.Radii(5F, 5F);
            this.background.Location = new Prodige.Drawing.Vector(0F, 0F);
            this.background.Size = new Prodige.Drawing.FSize(89F, 38F);
            this.background.Style = "button_normal";
            this.background.MouseMove += new Prodige.Drawing.ElementMouseEventHandler(this.background_MouseMove);
            this.background.MouseDown += new Prodige.Drawing.ElementMouseEventHandler(this.background_MouseDown);
            this.background.MouseLeave += new Prodige.Drawing.InputEventHandler(this.background_MouseLeave);
            // 
            // DeleteButton
            // 
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
												this.background,
												this.rectangle1});
            textAppearance13.ClipToBounds = true;
            textAppearance13.FaceName = "Nokia Standard Multiscript";
            textAppearance13.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textAppearance13.Size = 8F;
            textAppearance13.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            textAppearance13.Wrap = false;
            textAppearance14.FaceName = "Nokia Standard Multiscript";
            textAppearance14.FillVisible = true;
            textAppearance14.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textAppearance14.Size = 7F;
            this.Styles.Add(new Prodige.Drawing.Styles.Style("text_black", null, new Prodige.Drawing.Styles.SolidFill(0F), textAppearance13, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("smallText", null, new Prodige.Drawing.Styles.SolidFill(0F), textAppearance14, null));
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        void background_Click(object sender, InputEventArgs e)
        {
        }

        void background_MouseDown(object sender, ElementMouseEventArgs e)
        {
            // The pressed look stays until the pointer leaves. There is no mouse-up handler here
            // that restores it.
            background.Style = "button_mouse_down";
            rectangle1.Style = "text_white";
        }


        void background_MouseLeave(object sender, InputEventArgs e)
        {
            background.Style = "button_normal";
            rectangle1.Style = "text_black";
        }

        void background_MouseMove(object sender, ElementMouseEventArgs e)
        {
            // The hover style is applied only while no button is held. Moving the mouse while
            // pressing therefore keeps the pressed style.
            if (e.Button == Mouser.ButtonKey.None)
            {
                background.Style = "button_mouse_over";
                rectangle1.Style = "text_white";
            }
        }

        void SystemButton_MouseHover(object sender, InputEventArgs e)
        {
            background.Style = "button_mouse_over";
            rectangle1.Style = "text_white";
        }


        private LayoutBuilder _layoutBuilder;


        #region Overrides
        protected override bool SetBoundsCore(Prodige.Drawing.FRectangle newBounds, BoundsChanges changes)
        {
            return _layoutBuilder.SetBoundsCore(newBounds, changes);


        }
        protected override Prodige.Drawing.FRectangle GetBoundsCore()
        {
            if (_layoutBuilder.Bounds.IsEmpty)
                return base.GetBoundsCore();
            else
                return _layoutBuilder.Bounds;
        }
        #endregion


    }
}
