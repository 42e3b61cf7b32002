/*
 * Draws a skinned check box from three shapes: a 12x12 rounded box that takes clicks, a text
 * rectangle and a three-point tick polyline. Clicking the box flips Checked, which shows or hides
 * the tick. Once the shapes are built, both constructors lay them out for the program's reading
 * direction, and right-to-left mode puts the box and tick on the right and the label on the left.
 */
using System.Collections.Generic;
using Prodige.Drawing;
using System.ComponentModel;
using Prodige.Drawing.Styles;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MapLoader20.UIElements
{
    public class CheckBox : Prodige.Drawing.Picture
    {
        private Prodige.Drawing.Rectangle rectangle1;
        private Prodige.Drawing.Rectangle label;
        private Polyline mark;

        #region Properties
        protected override bool SetBoundsCore(FRectangle newBounds, BoundsChanges changes)
        {

            return base.SetBoundsCore(newBounds, changes);
        }
        private void SetRightToLeft(bool rtl)
        {
            if (rtl)
            {
                // Mirrors the left-to-right layout: the box's left edge moves to Width - 15, e.g.
                // 280 for a 295-wide control, and each tick point's x becomes Width minus its
                // usual x.
                rectangle1.Location = new Vector(base.Width - 15, rectangle1.Top);
                label.Location = new Vector(0, label.Top);
                mark.Points.Clear();
                mark.Points.AddRange(new Prodige.Drawing.Vector[] {
                    new Prodige.Drawing.Vector(base.Width - 1.744829F, 11.65072F),
                    new Prodige.Drawing.Vector(base.Width - 4.751304F, 16.16043F),
                    new Prodige.Drawing.Vector(base.Width - 10.22738F, 8F)});
                label.TextAppearance.RightToLeft = true;
            }
            else
            {
                rectangle1.Location = new Vector(0, rectangle1.Top);
                label.Location = new Vector(15, label.Top);
                mark.Points.Clear();
                mark.Points.AddRange(new Prodige.Drawing.Vector[] {
                        new Prodige.Drawing.Vector(1.744829F, 11.65072F),
                        new Prodige.Drawing.Vector(4.751304F, 16.16043F),
                        new Prodige.Drawing.Vector(10.22738F, 8F)});
            }
        }
        private bool _checked;
        public bool Checked
        {
            get
            {
                return _checked;
            }
            set
            {
                _checked = value;
                mark.Visible = _checked;
            }
        }

        public float FontSize
        {
            get
            {
                return label.TextAppearance.Size;
            }
            set
            {
                label.TextAppearance.Size = value;
            }
        }

        public string Text
        {
            set
            {
                label.Text = value;
            }
        }
        #endregion
        public CheckBox()
        {
            InitializeComponent();
            SetRightToLeft(Program.RightToLeft());
            label.TextAppearance.FaceName = Program.FontName(Program.MLFonts.MLFONT_BOLD);
        }
        public CheckBox(float width)
        {
            InitializeComponent();
            // The label takes what the box leaves, e.g. a width of 300 gives a 288-wide label;
            // SetRightToLeft then positions the shapes from the control's own Width.
            label.Width = width - rectangle1.Width;
            SetRightToLeft(Program.RightToLeft());
            label.TextAppearance.FaceName = Program.FontName(Program.MLFonts.MLFONT_BOLD);
        }
        public void SetClickHandler(InputEventHandler onClick)
        {
            // Extra handlers attach to the box only, so clicks on the label neither toggle the
            // state nor reach them.
            rectangle1.Click += onClick;
        }

        private void InitializeComponent()
        {
            Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.Black);

            Prodige.Drawing.Styles.Stroke stroke2 = new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.SolidFill(0F));
            Prodige.Drawing.Styles.TextAppearance textAppearance1 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.Black);
            Prodige.Drawing.Styles.Stroke stroke3 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.Black);
            Prodige.Drawing.Styles.Stroke stroke4 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(179)))), ((int)(((byte)(0)))), ((int)(((byte)(124))))));
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill1 = new Prodige.Drawing.Styles.LinearGradientFill();
            Prodige.Drawing.Styles.TextAppearance textAppearance2 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
            Prodige.Drawing.Styles.Stroke stroke5 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(69)))), ((int)(((byte)(106))))));
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill2 = new Prodige.Drawing.Styles.LinearGradientFill();
            Prodige.Drawing.Styles.TextAppearance textAppearance3 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.Black);
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill3 = new Prodige.Drawing.Styles.LinearGradientFill();
            Prodige.Drawing.Styles.Stroke stroke6 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(179)))), ((int)(((byte)(0)))), ((int)(((byte)(124))))));
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill4 = new Prodige.Drawing.Styles.LinearGradientFill();
            this.rectangle1 = new Prodige.Drawing.Rectangle();
            this.label = new Prodige.Drawing.Rectangle();
            this.mark = new Prodige.Drawing.Polyline();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // rectangle1
            // 
            this.rectangle1.CornerRadii = new Prodige.Drawing.Radii(3f, 3f);
            this.rectangle1.Fill = new Prodige.Drawing.Styles.SolidFill(0F);
            this.rectangle1.Location = new Prodige.Drawing.Vector(0f, 6f);
            this.rectangle1.Size = new Prodige.Drawing.FSize(12f, 12f);
            stroke1.Width = 1F;
            this.rectangle1.Stroke = stroke1;
            this.rectangle1.Click += new Prodige.Drawing.InputEventHandler(this.rectangle1_Click);
            // 
            // label
            // 
            this.label.DrawAction = Prodige.Drawing.ShapeDrawAction.None;
            this.label.Location = new Prodige.Drawing.Vector(15f, 2f);
            this.label.Size = new Prodige.Drawing.FSize(280f, 22f);
            stroke2.Width = 0F;
            this.label.Stroke = stroke2;
            this.label.Text = "This is a checkbox";
            textAppearance1.FaceName = "Nokia Standard Multiscript";
            textAppearance1.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            textAppearance1.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textAppearance1.Size = 8F;
            this.label.TextAppearance = textAppearance1;
            // 
            // mark
            // 
            this.mark.DrawAction = Prodige.Drawing.ShapeDrawAction.None;
            this.mark.Enabled = false;
            this.mark.Visible = false;
            this.mark.Points.AddRange(new Prodige.Drawing.Vector[] {
            new Prodige.Drawing.Vector(1.744829F, 11.65072F),
            new Prodige.Drawing.Vector(4.751304F, 16.16043F),
            new Prodige.Drawing.Vector(10.22738F, 8F)});
            stroke3.Width = 1F;
            this.mark.Stroke = stroke3;
            // 
            // This
            // 
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.rectangle1,
            this.label,
            this.mark});
            stroke4.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            stroke4.Width = 1F;
            linearGradientFill1.Angle = 90F;
            linearGradientFill1.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(179)))), ((int)(((byte)(0)))), ((int)(((byte)(124)))));
            linearGradientFill1.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(229)))), ((int)(((byte)(157)))), ((int)(((byte)(191)))));
            textAppearance2.FaceName = "Nokia Standard Multiscript";
            textAppearance2.HotkeyDisplay = Prodige.Drawing.Styles.HotkeyDisplay.Ampersand;
            textAppearance2.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textAppearance2.Size = 12F;
            stroke5.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            stroke5.Width = 1F;
            linearGradientFill2.Angle = 90F;
            linearGradientFill2.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(94)))), ((int)(((byte)(141)))), ((int)(((byte)(167)))));
            linearGradientFill2.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(69)))), ((int)(((byte)(106)))));
            textAppearance3.ClipToBounds = true;
            textAppearance3.FaceName = "Nokia Standard Multiscript";
            textAppearance3.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textAppearance3.Size = 11F;
            linearGradientFill3.Angle = 45F;
            linearGradientFill3.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            linearGradientFill3.StartColor = System.Drawing.Color.Gainsboro;
            textAppearance3.Stroke = new Prodige.Drawing.Styles.Stroke(linearGradientFill3);
            textAppearance3.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            textAppearance3.Wrap = false;
            stroke6.Width = 1F;
            linearGradientFill4.Angle = 90F;
            linearGradientFill4.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(229)))), ((int)(((byte)(157)))), ((int)(((byte)(191)))));
            linearGradientFill4.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(179)))), ((int)(((byte)(0)))), ((int)(((byte)(124)))));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("normal", stroke4, linearGradientFill1, textAppearance2, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("mouse_down", stroke5, linearGradientFill2, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("text", null, new Prodige.Drawing.Styles.SolidFill(0F), textAppearance3, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("mouse_over", stroke6, linearGradientFill4, null, null));
            this.WindowOperation = Prodige.Drawing.WindowOperation.Move;
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        private void rectangle1_Click(object sender, InputEventArgs e)
        {
            // Going through the Checked property keeps the tick's visibility in step with the
            // state.
            Checked = !Checked;
        }
    }
}
