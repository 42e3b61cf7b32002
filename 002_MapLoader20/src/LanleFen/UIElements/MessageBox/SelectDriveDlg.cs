/*
 * Shows a drawn dialog that lists drives as rows of mutually exclusive checkboxes with capacity
 * and free-space columns, then reports whether the user confirmed a choice. The caller sets the
 * texts and calls AddDrive once per drive. Each call stacks a new row and pushes the hint, the OK
 * button and the background bottom further down. OK with nothing selected shows a message and
 * keeps the dialog open. Otherwise it sets DialogResult and closes Parent, so Parent must be
 * assigned before OK can be pressed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Prodige.Drawing;
using Prodige;
using System.Drawing.Text;
using System.Drawing;
using Prodige.Drawing.Styles;
using System.Windows.Forms;
using static LanleFen.MLAPI;
using LanleFen;

namespace LanleFen.UIElements.MessageBox
{
    // drive selection dialog
    public class SelectDriveDlg : Prodige.Drawing.Picture
    {
        private Prodige.Drawing.Rectangle background;
        private Prodige.Drawing.Path captionBar;
        private Prodige.Drawing.Image iconNokia;
        private Prodige.Drawing.PointText pointText1;
        private CloseButton closeButton1;
        private MsgBoxButton okButton;
        /// <summary>
        /// Stays false unless OK succeeds with a selection; the close button resets it to false.
        /// </summary>
        private bool _dialogResult;
        private Prodige.Drawing.PointText ptHeaderDevice;
        private Prodige.Drawing.PointText ptHeaderCapacity;
        private Prodige.Drawing.PointText ptHeaderAvailable;
        private Prodige.Drawing.Rectangle ptHeader;
        private Prodige.Drawing.Rectangle ptHint;
        /// <summary>
        /// One entry per AddDrive call, in the order added; SelectedIndex is an index into this
        /// list.
        /// </summary>
        private List<CheckBox> _checkboxes = new List<CheckBox>();
        /// <summary>
        /// Width given to each row's checkbox so that it spans the device column up to the capacity
        /// column.
        /// </summary>
        private int _checkbox_width;

        /// <summary>
        /// Used as the owner of the no-selection message and closed on a successful OK, so it must
        /// be set before OK is clicked.
        /// </summary>
        private TranslucentForm _parent;
        public TranslucentForm Parent
        {
            set { _parent = value; }
            get { return _parent; }
        }

      

        /// <summary>
        /// The setter ignores out-of-range values and leaves the current selection unchanged. The
        /// getter returns the first checked box, or -1 when the list is empty or nothing is
        /// checked.
        /// </summary>
        public int SelectedIndex
        {
            set
            {
                if (value >= 0 && value < _checkboxes.Count)
                {
                    for (int i = 0; i < _checkboxes.Count; ++i)
                    {
                        _checkboxes[i].Checked = (i == value);
                    }
                }
            }
            get
            {
                for (int i = 0; i < _checkboxes.Count; ++i)
                {
                    if (_checkboxes[i].Checked)
                        return i;
                }
                return -1;
            }
        }

        public bool DialogResult
        {
            get { return _dialogResult; }
        }

        /// <summary>
        /// Wraps the text at ptHeader's current width and resizes ptHeader to fit it, which is why
        /// a Graphics is needed for measuring.
        /// </summary>
        public void SetHeaderText(Graphics g, string text)
        {
            ptHeader.Text = text;
            ptHeader.TextAppearance.RightToLeft = Program.RightToLeft();
            FitControlTotext(g, ptHeader);
        }

        /// <summary>
        /// AddDrive places the OK button from ptHint.Bottom, so hint text set after the last
        /// AddDrive leaves the button at the old hint height.
        /// </summary>
        public void SetHintText(Graphics g, string text)
        {
            ptHint.Text = text;
            ptHint.TextAppearance.RightToLeft = Program.RightToLeft();
            FitControlTotext(g, ptHint);
        }
	
        /// <summary>
        /// InitRTL mirrors Left on every call, so in right-to-left mode a second call flips the
        /// label back to its left-to-right position.
        /// </summary>
        public void SetHeaderDeviceText(string text)
        {
            ptHeaderDevice.Text = text;
            InitRTL(ptHeaderDevice);
        }

        public void SetHeaderCapacityText(string text)
        {
            ptHeaderCapacity.Text = text;
            InitRTL(ptHeaderCapacity);
        }

        public void SetHeaderAvailableText(string text)
        {
            ptHeaderAvailable.Text = text;
            InitRTL(ptHeaderAvailable);
        }
                
        public SelectDriveDlg()
        {
            InitializeComponent();
            okButton.SetImage("ok");
            Program.SetStyleFont(Styles["text_headline"], Program.MLFonts.MLFont_Bold);
            Program.SetStyleFont(Styles["text"], Program.MLFonts.MLFont_Light);
            Program.SetStyleFont(Styles["mainHeader"], Program.MLFonts.MLFont_Bold);

            // set header positions
            ptHeaderDevice.Top = ptHeader.Bottom + 10;
            ptHeaderCapacity.Top = ptHeader.Bottom + 10;
            ptHeaderAvailable.Top = ptHeader.Bottom + 10;
            // With the designer positions this is 180 - 20 = 160.
            _checkbox_width = (int)(ptHeaderCapacity.Left - ptHeader.Left);

            Program.CHS_Hack(Elements);
        }

        private void InitRTL(PointText control)
        {
            // adjust label x-position
            control.Left = GetXPos(control.Left, control.Width);
            if (control.TextAppearance == null)
                control.TextAppearance = new Prodige.Drawing.Styles.TextAppearance();
            control.Style = "text";
            control.TextAppearance.RightToLeft = Program.RightToLeft();
        }

        /// <summary>
        /// Mirrors an x position across the dialog width in right-to-left mode; for example, Width
        /// 500, offset 20 and width 160 give 320.
        /// </summary>
        private float GetXPos(float offset, float width)
        {
            if (Program.RightToLeft())
            {
                return Width - offset - width;
            }
            return offset;
        }

        /// <summary>
        /// Measures with the control's current width as the wrap limit, so long text adds lines and
        /// height; an empty measured size leaves the control unchanged.
        /// </summary>
        private void FitControlTotext(Graphics g, Shape control)
        {
            SizeF size_of_text;
            using (Font font = control.TextAppearance.ToFont())
            using (StringFormat format = new StringFormat(StringFormatFlags.NoClip))
                size_of_text = g.MeasureString(control.Text, font,
                                                 (int)control.Width, // force word wrap here
                                                     format);
            if (!size_of_text.IsEmpty)
            {
                control.Size = new FSize(size_of_text.Width, size_of_text.Height);
            }
        }

        /// <summary>
        /// Row n is placed at ptHeaderDevice.Bottom + (n + 1) * 1.5 * checkbox height; with a
        /// height of 20, the first row sits 30 below the headers and the second sits 60 below. The
        /// drive is kept in Tag for callers to read back.
        /// </summary>
        public void AddDrive(DriveInfo drive)
        {
            string s_name = _checkboxes.Count.ToString();
            CheckBox cbox = new CheckBox(_checkbox_width);
            cbox.Checked= false;
            // Only the checkbox x is mirrored; the two number columns reuse the header Left
            // values, which InitRTL may already have mirrored.
            float top = ptHeaderDevice.Bottom + (_checkboxes.Count + 1) * (cbox.Height * 1.5f);
            cbox.Location = new Vector(GetXPos(ptHeader.Left, _checkbox_width), top);
            cbox.Name = "checkBox" + s_name;
            cbox.FontSize = 10;
            if (Program.RightToLeft())
                cbox.Text = drive._root + " " + drive._volume_name;
            else
                cbox.Text = drive._volume_name + " (" + drive._root + ")";
            cbox.Tag = drive;
            cbox.WindowOperation = Prodige.Drawing.WindowOperation.None;
            cbox.Click +=new InputEventHandler(checkBox_Click);
            PointText pt_capacity = new PointText();
            pt_capacity.Location = new Vector(ptHeaderCapacity.Left, top);
            pt_capacity.Style = "text";
            pt_capacity.Text = AppHelpers.format_byte_size(drive._total_bytes) + " " +  Program.GetString("MB");
            pt_capacity.TextAppearance = new Prodige.Drawing.Styles.TextAppearance();
            pt_capacity.TextAppearance.RightToLeft = Program.RightToLeft();
            PointText pt_available = new PointText();
            pt_available.Location = new Vector(ptHeaderAvailable.Left, top);
            pt_available.Style = "text";
            pt_available.Text = AppHelpers.format_byte_size(drive._free_bytes) + " " + Program.GetString("MB");
            pt_available.TextAppearance = new Prodige.Drawing.Styles.TextAppearance();
            pt_available.TextAppearance.RightToLeft = Program.RightToLeft();
            Elements.Add(cbox);
            Elements.Add(pt_capacity);
            Elements.Add(pt_available);
            _checkboxes.Add(cbox);

            // ajust other elements
            ptHint.Location = new Vector(20, cbox.Bottom + 20);
            okButton.Location = new Vector(okButton.Left, ptHint.Bottom + 20);
            background.Height = okButton.Bottom + 20;
            
        }

        /// <summary>
        /// Gives the boxes radio-button behaviour; clicking the box that is already checked keeps
        /// it checked.
        /// </summary>
        private void checkBox_Click(object sender, InputEventArgs e)
        {
            foreach (CheckBox cbox in _checkboxes)
            {
                cbox.Checked = (cbox == (CheckBox)sender);
            }
        }

        /// <summary>
        /// Registers the "text", "text_headline" and "mainHeader" styles that the constructor looks
        /// up afterwards, so it must run first.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectDriveDlg));
            Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(112)))), ((int)(((byte)(113)))), ((int)(((byte)(107))))));
            Prodige.Drawing.Styles.TextAppearance textAppearance1 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.Black);
            Prodige.Drawing.Styles.TextAppearance textAppearance2 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.Black);
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill1 = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.TopToBottom);
            Prodige.Drawing.Styles.TextAppearance textAppearance3 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
            this.background = new Prodige.Drawing.Rectangle();
            this.captionBar = new Prodige.Drawing.Path();
            this.iconNokia = new Prodige.Drawing.Image();
            this.pointText1 = new Prodige.Drawing.PointText();
            this.ptHeaderDevice = new Prodige.Drawing.PointText();
            this.ptHeaderCapacity = new Prodige.Drawing.PointText();
            this.ptHeaderAvailable = new Prodige.Drawing.PointText();
            this.ptHeader = new Prodige.Drawing.Rectangle();
            this.ptHint = new Prodige.Drawing.Rectangle();
            this.okButton = new LanleFen.UIElements.MsgBoxButton();
            this.closeButton1 = new LanleFen.UIElements.CloseButton();
            ((System.ComponentModel.ISupportInitialize)(this.okButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.closeButton1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // background
            // 
            this.background.CornerRadii = new Prodige.Drawing.Radii(2F, 2F);
            this.background.Location = new Prodige.Drawing.Vector(0F, 0F);
            this.background.Size = new Prodige.Drawing.FSize(500F, 296F);
            this.background.Style = "background";
            // 
            // captionBar
            // 
            this.captionBar.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            this.captionBar.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(497.2524F, 4.0531160000000002E-06F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(498.76971F, 0F, Prodige.Drawing.PointType.Line),
            new Prodige.Drawing.PathPoint(500F, 1.0591749999999999F, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(500F, 2.365731F),
            new Prodige.Drawing.PathPoint(500F, 37.000000F),
            new Prodige.Drawing.PathPoint(4.0769579999999998E-05F, 37.000000F),
            new Prodige.Drawing.PathPoint(0F, 2.3657360000000001F),
            new Prodige.Drawing.PathPoint(0F, 1.0591779999999999F, Prodige.Drawing.PointType.Line),
            new Prodige.Drawing.PathPoint(1.2300079999999999F, 4.0531160000000002E-06F, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(2.7472520000000002F, 0F, Prodige.Drawing.PointType.Close, true)});
            this.captionBar.Style = "mainHeader";
            this.captionBar.WindowOperation = Prodige.Drawing.WindowOperation.Move;
            // 
            // iconNokia
            // 
            this.iconNokia.ImageData = "NokiaIcon";
            this.iconNokia.Location = new Prodige.Drawing.Vector(10F, 11F);
            this.iconNokia.Size = new Prodige.Drawing.FSize(16F, 16F);
            // 
            // pointText1
            // 
            this.pointText1.Location = new Prodige.Drawing.Vector(89.66025F, 20F);
            this.pointText1.Style = "mainHeader";
            this.pointText1.Text = "Nokia Map Loader";
            // 
            // ptHeaderDevice
            // 
            this.ptHeaderDevice.Location = new Prodige.Drawing.Vector(35F, 90F);
            this.ptHeaderDevice.Style = "text";
            this.ptHeaderDevice.Text = "Device";
            this.ptHeaderDevice.TextAppearance = new Prodige.Drawing.Styles.TextAppearance();
            this.ptHeaderDevice.TextAppearance.FaceName = "Nokia Standard Multiscript";
            // 
            // ptHeaderCapacity
            // 
            this.ptHeaderCapacity.Location = new Prodige.Drawing.Vector(180F, 90F);
            this.ptHeaderCapacity.Style = "text";
            this.ptHeaderCapacity.Text = "Capacity";
            this.ptHeaderCapacity.TextAppearance = new Prodige.Drawing.Styles.TextAppearance();
            this.ptHeaderCapacity.TextAppearance.FaceName = "Nokia Standard Multiscript";
            // 
            // ptHeaderAvailable
            // 
            this.ptHeaderAvailable.Location = new Prodige.Drawing.Vector(310F, 90F);
            this.ptHeaderAvailable.Style = "text";
            this.ptHeaderAvailable.Text = "Available";
            this.ptHeaderAvailable.TextAppearance = new Prodige.Drawing.Styles.TextAppearance();
            this.ptHeaderAvailable.TextAppearance.FaceName = "Nokia Standard Multiscript";
            // 
            // ptHeader
            // 
            this.ptHeader.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            this.ptHeader.Fill = new Prodige.Drawing.Styles.SolidFill(0F);
            this.ptHeader.Location = new Prodige.Drawing.Vector(20F, 45F);
            this.ptHeader.Size = new Prodige.Drawing.FSize(460F, 20F);
            this.ptHeader.Text = "Text";
            this.ptHeader.TextAppearance = new Prodige.Drawing.Styles.TextAppearance();
            this.ptHeader.TextAppearance.FaceName = "Nokia Standard Light";
            this.ptHeader.TextAppearance.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            this.ptHeader.TextAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            // 
            // ptHint
            // 
            this.ptHint.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            this.ptHint.Fill = new Prodige.Drawing.Styles.SolidFill(0F);
            this.ptHint.Location = new Prodige.Drawing.Vector(20F, 145F);
            this.ptHint.Size = new Prodige.Drawing.FSize(460F, 20F);
            this.ptHint.Text = "Text";
            this.ptHint.TextAppearance = new Prodige.Drawing.Styles.TextAppearance();
            this.ptHint.TextAppearance.FaceName = "Nokia Standard Light";
            this.ptHint.TextAppearance.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            this.ptHint.TextAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            // 
            // okButton
            // 
            this.okButton.Location = new Prodige.Drawing.Vector(225F, 244F);
            this.okButton.Click += new Prodige.Drawing.InputEventHandler(this.okButton_Click);
            // 
            // closeButton1
            // 
            this.closeButton1.Location = new Prodige.Drawing.Vector(469.064F, 9.431999F);
            this.closeButton1.WindowOperation = Prodige.Drawing.WindowOperation.Close;
            this.closeButton1.Click += new Prodige.Drawing.InputEventHandler(this.closeButton1_Click);
            // 
            // SelectDriveDlg
            // 
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.background,
            this.captionBar,
            this.iconNokia,
            this.pointText1,
            this.okButton,
            this.closeButton1,
            this.ptHeaderDevice,
            this.ptHeaderCapacity,
            this.ptHeaderAvailable,
            this.ptHeader,
            this.ptHint});
            this.ImageDataObjects.Add(new Prodige.Drawing.ImageData("NokiaIcon", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects")))));
            stroke1.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
            stroke1.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            stroke1.Width = 1F;
            textAppearance1.FaceName = "Nokia Standard Multiscript";
            textAppearance1.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            textAppearance1.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textAppearance1.Size = 14F;
            textAppearance2.FaceName = "Nokia Standard Light";
            textAppearance2.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            textAppearance2.LeftPadding = 0F;
            textAppearance2.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textAppearance2.Size = 11F;
            textAppearance2.VerticalAlignment = System.Drawing.StringAlignment.Near;
            linearGradientFill1.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(90)))), ((int)(((byte)(80)))));
            linearGradientFill1.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(59)))), ((int)(((byte)(54)))));
            textAppearance3.FaceName = "Nokia Standard Multiscript";
            textAppearance3.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textAppearance3.Size = 15F;
            textAppearance3.SizeUnit = System.Drawing.GraphicsUnit.Pixel;
            this.Styles.Add(new Prodige.Drawing.Styles.Style("background", stroke1, new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(((int)(((byte)(201)))), ((int)(((byte)(201)))), ((int)(((byte)(201)))))), null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("text_headline", null, null, textAppearance1, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("text", null, null, textAppearance2, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("mainHeader", null, linearGradientFill1, textAppearance3, null));
            ((System.ComponentModel.ISupportInitialize)(this.okButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.closeButton1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        private void closeButton1_Click(object sender, InputEventArgs e)
        {
            _dialogResult = false;
        }

        /// <summary>
        /// Checks for a selection before setting the result, so DialogResult is true only when a
        /// drive is chosen.
        /// </summary>
        private void okButton_Click(object sender, InputEventArgs e)
        {
            if (-1 == SelectedIndex)
            {
                LanleFen.MessageBox msgbox = new LanleFen.MessageBox(_parent, Program.GetString("CHOOSEDRIVENODRIVE"));
                msgbox.ShowDialog();
                return;
            }
            _dialogResult = true;
            _parent.Close();
        }

        /// <summary>
        /// Enter is routed through the OK click, including its no-selection message; returns true
        /// only when the key was consumed.
        /// </summary>
        public bool HandleKey(char key)
        {
            switch (key)
            {
                case '\r': // CR
                    okButton.OnClick(new InputEventArgs());
                    return true;
            }
            return false;
        }
    }
}
