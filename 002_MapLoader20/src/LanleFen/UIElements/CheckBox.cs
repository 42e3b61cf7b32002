/*
 * Draws a check box from three elements: a box rectangle, a text label and a three-point tick
 * polyline. A click on the box toggles Checked, and Checked shows or hides the tick. At
 * construction the layout is mirrored when the resources request right-to-left text, and the label
 * takes the bold face from Program.
 */
using System.Collections.Generic;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using System.Drawing;

namespace LanleFen.UIElements
{
    public class CheckBox : Picture
    {
        private Prodige.Drawing.Rectangle rectangle1;
        private Prodige.Drawing.Rectangle label;
        private Polyline mark;

        /// <summary>
        /// Kept in step with mark.Visible by the Checked setter.
        /// </summary>
        private bool _checked;

        protected override bool SetBoundsCore(FRectangle newBounds, BoundsChanges changes)
        {
            return base.SetBoundsCore(newBounds, changes);
        }

        /// <summary>
        /// In right-to-left mode, each tick x is mirrored as Width minus x. For example, 1.744829
        /// becomes Width - 1.744829, and the box moves to Width - 15 with the label at 0.
        /// Left-to-right restores the designer points, with the box at 0 and the label at 15.
        /// </summary>
        private void SetRightToLeft(bool rtl)
        {
            if (rtl)
            {
                rectangle1.Location = new Vector(Width - 15, rectangle1.Top);
                label.Location = new Vector(0, label.Top);

                mark.Points.Clear();
                mark.Points.AddRange(new Vector[] {
							new Vector(Width - 1.744829f, 11.65072f),
							new Vector(Width - 4.751304f, 16.16043f),
							new Vector(Width - 10.22738f, 8)});

                label.TextAppearance.RightToLeft = true;
            }
            else
            {
                rectangle1.Location = new Vector(0, rectangle1.Top);
                label.Location = new Vector(15, label.Top);

                mark.Points.Clear();
                mark.Points.AddRange(new Vector[] {
							new Vector(1.744829f, 11.65072f),
							new Vector(4.751304f, 16.16043f),
							new Vector(10.22738f, 8)});
            }
        }

        public bool Checked
        {
            set
            {
                _checked = value;
                mark.Visible = _checked;
            }
            get
            {
                return _checked;
            }
        }

        public float FontSize
        {
            set
            {
                label.TextAppearance.Size = value;
            }
            get
            {
                return label.TextAppearance.Size;
            }
        }

        public string Text
        {
            set
            {
                label.Text = value;
            }
        }

        /// <summary>
        /// InitializeComponent must run first, because the later steps use the elements it creates.
        /// </summary>
        public CheckBox()
        {
            InitializeComponent();

            SetRightToLeft(Program.RightToLeft());
            label.TextAppearance.FaceName = Program.FontName(Program.MLFonts.MLFont_Bold);
        }

        public CheckBox(float width)
        {
            InitializeComponent();
            
            // The label fills what the box leaves of the requested width. This is set before
            // mirroring, which positions elements using the control's Width.
            label.Width = width - rectangle1.Width;

            SetRightToLeft(Program.RightToLeft());
            label.TextAppearance.FaceName = Program.FontName(Program.MLFonts.MLFont_Bold);

        }

        /// <summary>
        /// Adds a handler alongside the built-in toggle; it does not replace it.
        /// </summary>
        public void SetClickHandler (InputEventHandler onClick)
        {
            rectangle1.Click += onClick;
        }

        #region Implementation...
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CheckBox));
            Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.Black);
            Prodige.Drawing.Styles.Stroke stroke2 = new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.SolidFill(0f));
            Prodige.Drawing.Styles.TextAppearance textAppearance1 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.Black);
            Prodige.Drawing.Styles.Stroke stroke3 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.Black);
            Prodige.Drawing.Styles.Stroke stroke4 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(179, 0, 124));
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill1 = new Prodige.Drawing.Styles.LinearGradientFill();
            Prodige.Drawing.Styles.TextAppearance textAppearance2 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
            Prodige.Drawing.Styles.Stroke stroke5 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(0, 69, 106));
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill2 = new Prodige.Drawing.Styles.LinearGradientFill();
            Prodige.Drawing.Styles.TextAppearance textAppearance3 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.Black);
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill3 = new Prodige.Drawing.Styles.LinearGradientFill();
            Prodige.Drawing.Styles.Stroke stroke6 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(179, 0, 124));
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill4 = new Prodige.Drawing.Styles.LinearGradientFill();
            this.rectangle1 = new Prodige.Drawing.Rectangle();
            this.label = new Prodige.Drawing.Rectangle();
            this.mark = new Prodige.Drawing.Polyline();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.rectangle1.CornerRadii = new Prodige.Drawing.Radii(3f, 3f);
            this.rectangle1.Fill = new Prodige.Drawing.Styles.SolidFill(0f);
            resources.ApplyResources(this.rectangle1, "rectangle1");
            stroke1.Width = 1f;
            this.rectangle1.Stroke = stroke1;
            this.rectangle1.Click += new Prodige.Drawing.InputEventHandler(this.rectangle1_Click);
            this.label.DrawAction = Prodige.Drawing.ShapeDrawAction.EdgeOnly;
            resources.ApplyResources(this.label, "label");
            stroke2.Width = 0f;
            this.label.Stroke = stroke2;
            resources.ApplyResources(textAppearance1, "textAppearance1");
            textAppearance1.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            textAppearance1.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.label.TextAppearance = textAppearance1;
            this.mark.DrawAction = Prodige.Drawing.ShapeDrawAction.EdgeOnly;
            this.mark.Enabled = false;
            this.mark.Visible = false;
            this.mark.Points.AddRange(new Prodige.Drawing.Vector[] {
                                                                       new Prodige.Drawing.Vector(1.744829f, 11.65072f),
                                                                       new Prodige.Drawing.Vector(4.751304f, 16.16043f),
                                                                       new Prodige.Drawing.Vector(10.22738f, 8f)});
            stroke3.Width = 1f;
            this.mark.Stroke = stroke3;
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
                                                                     this.rectangle1,
                                                                     this.label,
                                                                     this.mark});
            stroke4.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            stroke4.Width = 1f;
            linearGradientFill1.Angle = 90f;
            linearGradientFill1.EndColor = System.Drawing.Color.FromArgb(179, 0, 124);
            linearGradientFill1.StartColor = System.Drawing.Color.FromArgb(229, 157, 191);
            resources.ApplyResources(textAppearance2, "textAppearance2");
            textAppearance2.HotkeyDisplay = Prodige.Drawing.Styles.HotkeyDisplay.Remove;
            textAppearance2.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            stroke5.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            stroke5.Width = 1f;
            linearGradientFill2.Angle = 90f;
            linearGradientFill2.EndColor = System.Drawing.Color.FromArgb(94, 141, 167);
            linearGradientFill2.StartColor = System.Drawing.Color.FromArgb(0, 69, 106);
            textAppearance3.ClipToBounds = true;
            resources.ApplyResources(textAppearance3, "textAppearance3");
            textAppearance3.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            linearGradientFill3.Angle = 45f;
            linearGradientFill3.EndColor = System.Drawing.Color.FromArgb(64, 64, 64);
            linearGradientFill3.StartColor = System.Drawing.Color.Gainsboro;
            textAppearance3.Stroke = new Prodige.Drawing.Styles.Stroke(linearGradientFill3);
            textAppearance3.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            textAppearance3.Wrap = false;
            stroke6.Width = 1f;
            linearGradientFill4.Angle = 90f;
            linearGradientFill4.EndColor = System.Drawing.Color.FromArgb(229, 157, 191);
            linearGradientFill4.StartColor = System.Drawing.Color.FromArgb(179, 0, 124);
            this.Styles.Add(new Prodige.Drawing.Styles.Style("normal", stroke4, linearGradientFill1, textAppearance2, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("mouse_down", stroke5, linearGradientFill2, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("text", null, new Prodige.Drawing.Styles.SolidFill(0f), textAppearance3, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("mouse_over", stroke6, linearGradientFill4, null, null));
            this.WindowOperation = Prodige.Drawing.WindowOperation.Callback | Prodige.Drawing.WindowOperation.Highlight;
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion
        #region CheckBox event handlers
        /// <summary>
        /// Toggling through the property keeps the tick's visibility in step with the state.
        /// </summary>
        private void rectangle1_Click(object sender, InputEventArgs e)
        {
            Checked = !Checked;
        }
        #endregion
    }
}
