using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Text;

using Prodige.Drawing.Styles;
using Prodige.Drawing;

using MLCustomList;

using MSAPINET;

using MapLoader20.UIElements;

using Rectangle = System.Drawing.Rectangle;

namespace MapLoader20
{
    public class MainBackground : MapLoader20.ToolTip.ToolTipPicture
    {
        private Prodige.Drawing.Rectangle rect_status;
        private Prodige.Drawing.PointText copyRightText;
        private Prodige.Drawing.PointText versionText;
        private Prodige.Drawing.PointText current_drive;
        private MapLoader20.UIElements.Button button_select_drive;
        private MapLoader20.UIElements.DriveTypeIcon drive_type;
        private TabBackground tabBackground;

        public TabBackground Tabs { get { return tabBackground; } }

        /// <summary>
        /// Reads and writes the text color of the shared "main_background" style, which the status
        /// strip and all three labels use. It assumes that style's text appearance is a FillParent.
        /// </summary>
        public Color FGColor
        {
            get { return (base.Styles["main_background"].TextAppearance as FillParent).Color; }
            set { (base.Styles["main_background"].TextAppearance as FillParent).Color = value; }
        }

        /// <summary>
        /// The getter casts the fill to SolidFill, so it works only while the style's fill is
        /// solid. The setter replaces the fill object rather than changing its color.
        /// </summary>
        public Color BGColor
        {
            get { return ((Prodige.Drawing.Styles.SolidFill)base.Styles["main_background"].Fill).Color; }
            set { base.Styles["main_background"].Fill = new Prodige.Drawing.Styles.SolidFill(value); }
        }

        public MainBackground()
        {
            // drive_type is created outside InitializeComponent and added to Elements only after
            // it. This lets it be placed relative to the button that InitializeComponent has
            // already sized.
            drive_type = new MapLoader20.UIElements.DriveTypeIcon();

            InitializeComponent();

            // Runs after InitializeComponent so the three button styles it names already exist in
            // base.Styles.
            UI.Instance.ApplyStyles(new string[] { "button_mouse_down", "button_mouse_over", "button_normal" }, base.Styles);

            button_select_drive.Name = "button_select_drive";
            copyRightText.Name = "copyRightText";
            versionText.Name = "versionText";
            current_drive.Name = "current_drive";
            drive_type.Name = "drive_type";
            rect_status.Name = "rectangle1";
            tabBackground.Name = "tabBackground";
            
            // Places the icon 5 units right of the button and aligns its bottom with the button's
            // bottom. For example, the button at (5,556) with size 23 gives Right 28 and Bottom
            // 579, so the icon goes to x=33, y=579 minus its height.
            drive_type.Location = new Vector( button_select_drive.Right+5, button_select_drive.Bottom - drive_type.Height);
            Elements.Add(drive_type);
            

            // The tags are all set before the LayoutBuilder is created at the end of the
            // constructor. tabBackground is the only element with all four flags true.
            this.rect_status.Tag = new LayoutAnchor(true, false, true, true);
            this.versionText.Tag = new LayoutAnchor(false, false, false, true);
            this.copyRightText.Tag = new LayoutAnchor(false, false, true, true);
            this.current_drive.Tag = new LayoutAnchor(true, false, false, true);
            this.button_select_drive.Tag = new LayoutAnchor(true, false, false, true);
            this.drive_type.Tag = new LayoutAnchor(true, false, false, true);
            this.tabBackground.Tag = new LayoutAnchor(true, true, true, true);


            // Replaces the designer's placeholder texts with localized strings.
            copyRightText.Text = Program.GetString("COPYRIGHT");
            versionText.Text = Program.GetString("VERSIONLABEL") + " " +  Program.GetString("VERSION");

            // The first message uses a drive count of 0. ShowSelectedDrive later formats the same
            // string with the real count.
            string noDriveText = Program.FormatString("_NO_CURRENT_DRIVE", 0);
            SetDriveText(noDriveText);

            Program.SetStyleFont(base.Styles["white_text"], Program.MLFonts.MLFONT_LIGHT);

            button_select_drive.Click += new Prodige.Drawing.InputEventHandler(this.button_select_drive_Click);

            // The field starts as true, so this false assignment runs the setter body. It hides
            // the button, moves the icon to the button's Left and moves the drive text to 5 units
            // right of the icon.
            DrivesButtonVisible = false;

            SetToolTip(button_select_drive, Program.GetString("_TT_SELECT_PHONE"));
            // The icon has an empty tooltip until SetDriveType supplies one.
            SetToolTip(drive_type, "");
            
            // Both bounds overrides dereference _layoutBuilder, so it must exist before any bounds
            // call reaches them.
            _layoutBuilder = new LayoutBuilder(this);
        }

        public override void Dispose()
        {
            // tabBackground is disposed explicitly before the base picture.
            tabBackground.Dispose();
            base.Dispose();
        }
        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.rect_status = new Prodige.Drawing.Rectangle();
            this.tabBackground = new MapLoader20.TabBackground();
            this.copyRightText = new Prodige.Drawing.PointText();
            this.versionText = new Prodige.Drawing.PointText();
            this.current_drive = new Prodige.Drawing.PointText();
            this.button_select_drive = new MapLoader20.UIElements.Button();
            ((System.ComponentModel.ISupportInitialize)(this.tabBackground)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.button_select_drive)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // rect_status
            // 
            this.rect_status.Location = new Prodige.Drawing.Vector(0f, 551f);
            this.rect_status.Size = new Prodige.Drawing.FSize(950f, 35f);
            this.rect_status.Style = "main_background";
            // 
            // copyRightText
            // 
            this.copyRightText.Location = new Prodige.Drawing.Vector(922f, 571f);
            this.copyRightText.Style = "main_background";
            this.copyRightText.Text = "© 2008 Nokia";
            this.copyRightText.TextAppearance = new Prodige.Drawing.Styles.TextAppearance
            {
                FaceName = "Nokia Standard Multiscript",
                HorizontalAlignment = System.Drawing.StringAlignment.Far,
                RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias,
                Size = 9f
            };
            // 
            // versionText
            // 
            this.versionText.Location = new Prodige.Drawing.Vector(675f, 571f);
            this.versionText.Style = "main_background";
            this.versionText.Text = "NOKIA Map Loader Version 2.0";
            this.versionText.TextAppearance = new Prodige.Drawing.Styles.TextAppearance
            {
                FaceName = "Nokia Standard Multiscript",
                RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias,
                Size = 9f
            };
            // 
            // current_drive
            // 
            this.current_drive.Location = new Prodige.Drawing.Vector(58f, 571f);
            this.current_drive.Style = "main_background";
            this.current_drive.Text = "no drive selected";
            this.current_drive.TextAppearance = new Prodige.Drawing.Styles.TextAppearance
            {
                FaceName = "Nokia Standard Multiscript",
                HorizontalAlignment = System.Drawing.StringAlignment.Near,
                RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias,
                Size = 9f
            };
            // 
            // button_select_drive
            // 
            this.button_select_drive.Location = new Prodige.Drawing.Vector(5f, 556f);
            this.button_select_drive.Size = new Prodige.Drawing.FSize(23, 23);
            this.button_select_drive.Text = "...";
            // 
            // Elements
            // 
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.tabBackground,
            this.rect_status,
            this.copyRightText,
            this.versionText,
            this.current_drive,
            this.button_select_drive});
            // 
            // presentation styles
            // 
            this.Styles.Add(new Prodige.Drawing.Styles.Style("white_text", null, null, new Prodige.Drawing.Styles.TextAppearance
            {
                RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias,
                Size = 9f
            }, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("top_background", new Prodige.Drawing.Styles.Stroke(Color.White), new Prodige.Drawing.Styles.SolidFill(Color.White), null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("main_background",
                new Prodige.Drawing.Styles.Stroke(Color.FromArgb(0, 255, 255, 255)) { Width = 0f },
                new Prodige.Drawing.Styles.SolidFill(Color.FromArgb(68, 165, 28)),
                new Prodige.Drawing.Styles.TextAppearance(Color.Black)
                {
                    FaceName = "Nokia Standard Multiscript",
                    RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias
                }, null));
            Prodige.Drawing.Styles.LinearGradientFill button_normal_color = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.Linear2);
            button_normal_color.Angle = 90f;
            button_normal_color.GradientColors.AddRange(new GradientColor[]{ 
					new GradientColor(0.0f,System.Drawing.Color.Silver),
					new GradientColor(0.5f,System.Drawing.Color.Gray),
					new GradientColor(0.5f,System.Drawing.Color.Gray),
					new GradientColor(1.0f,System.Drawing.Color.FromArgb(64,64,64))
				});
            this.Styles.Add(new Prodige.Drawing.Styles.Style("button_normal", new Prodige.Drawing.Styles.Stroke(Color.White) { DashStyle = System.Drawing.Drawing2D.DashStyle.Solid, Width = 2f }, button_normal_color, null, null));
            Prodige.Drawing.Styles.LinearGradientFill button_over_color = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.Linear2);
            button_over_color.Angle = 90f;
            button_over_color.GradientColors.AddRange(new GradientColor[]{ 
					new GradientColor(0.0f, Color.FromArgb(2,152,189)),
					new GradientColor(0.5f, Color.FromArgb(1,103,128)),
					new GradientColor(0.5f, Color.FromArgb(1,91,115)),
					new GradientColor(1.0f, Color.FromArgb(2,79,97))
				});
            this.Styles.Add(new Prodige.Drawing.Styles.Style("button_mouse_over", new Prodige.Drawing.Styles.Stroke(Color.White) { DashStyle = System.Drawing.Drawing2D.DashStyle.Solid, Width = 2f }, button_over_color, null, null));
            Prodige.Drawing.Styles.LinearGradientFill button_down_color = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.Linear2);
            button_down_color.Angle = 90f;
            button_down_color.GradientColors.AddRange(new GradientColor[]{ 
					new GradientColor(0.0f,Color.FromArgb(0,137,171)),
					new GradientColor(0.5f,Color.FromArgb(3,84,111)),
					new GradientColor(0.5f,Color.FromArgb(0,72,86)),
					new GradientColor(1.0f,Color.FromArgb(1,55,67))
				});
            this.Styles.Add(new Prodige.Drawing.Styles.Style("button_mouse_down", new Prodige.Drawing.Styles.Stroke(Color.White) { DashStyle = System.Drawing.Drawing2D.DashStyle.Solid, Width = 2f }, button_down_color, null, null));
		    // 
		    // MainBackground
		    // 
		    this.DrawBackground += new Prodige.Drawing.DrawEventHandler(this.MainBackground_DrawBackground);
		    ((System.ComponentModel.ISupportInitialize)(this.tabBackground)).EndInit();
		    ((System.ComponentModel.ISupportInitialize)(this.button_select_drive)).EndInit();
		    ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
        #endregion

        /// <summary>
        /// Does nothing when there is no canvas or its bounds are empty. Otherwise it applies the
        /// canvas bounds as both location and size, with the canvas layout suspended during the
        /// change.
        /// </summary>
        public void FitToCanvas()
        {
            if (GetCanvas() != null && !GetCanvas().Bounds.IsEmpty)
            {
                Canvas cnv = GetCanvas();
                cnv.SuspendLayout();

                Program.Log_Info(MethodBase.GetCurrentMethod(), "MainBackGround.FitToCanvas {0}", cnv.Bounds);
                SetBoundsCore((FRectangle)cnv.Bounds, BoundsChanges.SetLocation | BoundsChanges.SetSize);

                cnv.ResumeLayout();
            }
        }

        LayoutBuilder _layoutBuilder;

        /// <summary>
        /// All bounds changes are handed to the LayoutBuilder, and its result is returned
        /// unchanged.
        /// </summary>
        protected override bool SetBoundsCore(FRectangle newBounds, BoundsChanges changes)
        {
            Program.Log_Info(MethodBase.GetCurrentMethod(), "newBounds: {0}", newBounds.ToString());
            return _layoutBuilder.SetBoundsCore(newBounds, changes);
        }

        /// <summary>
        /// Uses the base bounds until the LayoutBuilder holds non-empty bounds, then reports the
        /// builder's bounds.
        /// </summary>
        protected override FRectangle GetBoundsCore()
        {
            FRectangle rc;
            if (_layoutBuilder.Bounds.IsEmpty)
                rc = base.GetBoundsCore();
            else
                rc = _layoutBuilder.Bounds;

            Program.Log_Info(MethodBase.GetCurrentMethod(), "rc: {0}", rc.ToString());
            return rc;
        }

        public void UpdateStatus()
        {
            tabBackground.UpdateStatus();
        }

        private void button_select_drive_Click(object sender, InputEventArgs e)
        {
            Program.MainForm.OnSelectDrive();
        }

        /// <summary>
        /// Starts true so the constructor's first assignment of false is not skipped by the
        /// equality check.
        /// </summary>
        private bool drives_button_visible = true ;
        private bool DrivesButtonVisible
        {
            get { return drives_button_visible; }
            set
            {
                if (drives_button_visible != value)
                {
                    drives_button_visible = value;

                    // With the button shown, the icon sits 5 units right of it; with the button
                    // hidden, the icon takes the button's place. In both cases the drive text
                    // follows 5 units after the icon.
                    if (drives_button_visible)
                        drive_type.Left = button_select_drive.Right + 5;
                    else
                        drive_type.Left = button_select_drive.Left;

                    current_drive.Left = drive_type.Right + 5;
                    button_select_drive.Visible = drives_button_visible;
                }
            }
        }

        public void OnDriveCountChanged()
        {
            // The select button shows only when more than one drive exists. With zero or one drive
            // it stays hidden.
            DrivesButtonVisible = Program.MainForm.Drives.Count > 1;
        }

        /// <summary>
        /// This and the following page methods forward directly to tabBackground.
        /// </summary>
        public void AddDownloadPage(DownloadItem item)
        {
            tabBackground.AddDownloadPage(item);
        }

        public void AddShopPage()
        {
            tabBackground.AddShopPage();
        }

        public void RemovePages()
        {
            tabBackground.RemovePages();
        }

        public void SelectPage(int id)
        {
            tabBackground.SelectPage(id);
        }

        public void SetDriveText(string text)
        {
            current_drive.Text = text;
        }

        protected void SetDriveType(ConnectionType type)
        {
            // The enum is passed to the icon as an int. Any type not listed below, including
            // UNKNOWN, leaves the tooltip empty.
            drive_type.SetConnectionType((int)type);
            
            string msg = "";
            switch (type)
            {
                case ConnectionType.FS_USB: msg = Program.GetString("_TT_USB"); break;
                case ConnectionType.PCS_USB: msg = Program.GetString("_TT_PCCS_USB"); break;
                case ConnectionType.PCS_BT: msg = Program.GetString("_TT_PCCS_BT"); break;
                case ConnectionType.PCS_IRDA: msg = Program.GetString("_TT_PCCS_IRDA"); break;
                case ConnectionType.PCS_SERIAL: msg = Program.GetString("_TT_PCCS_SERIAL"); break;
            }
            SetToolTip(drive_type, msg);
        }

        public void ShowSelectedDrive(DriveInfo current_drive)
        {
            // With no drive, the text shows the no-drive message with the drive manager's count.
            // Otherwise it shows the phone's friendly name and the drive's maps version.
            if (current_drive == null)
            {
                SetDriveType(ConnectionType.UNKNOWN);
                string none = Program.FormatString("_NO_CURRENT_DRIVE", Drivemanager.Instance.Count);
                SetDriveText(none);
            }
            else
            {
                ConnectionType conn_type = current_drive.Drive.connection_type();
                SetDriveType(conn_type);
                string disp = Program.FormatString("_CURRENT_DRIVE",
                        current_drive.Phone.friendly_name(),
                        current_drive.Drive.maps_version());
                SetDriveText(disp);
            }
        }

        public void SetTabBackground(Color color)
        {
            // Replaces the "top_background" fill object rather than changing its color.
            base.Styles["top_background"].Fill = new Prodige.Drawing.Styles.SolidFill(color);
        }

        public void DrawWindowBorder(Graphics g, Rectangle bound_window, Brush tab_bg, Brush main_bg)
        {
            Program.Log_Info(MethodBase.GetCurrentMethod(),
                "parameter: bound_window={0}",
                bound_window.ToString());
            
            // Painting is skipped while tabBackground has no parent, because its tab bounds are
            // needed for every rectangle below.
            if (tabBackground.Parent == null)
            {
                Program.Log_Info(MethodBase.GetCurrentMethod(), "tabBackground.Parent == null");
                return;
            }

            // rectangle of tabbar
            Rectangle rc_tabrect = CoordMath.RectangleDeviceToPixel(tabBackground.TabBounds);
            Program.Log_Info(MethodBase.GetCurrentMethod(), "rc_tabrect={0}", rc_tabrect.ToString());

            // tabbar
            Rectangle rc_tabbg = new Rectangle(bound_window.Left, bound_window.Top,
                bound_window.Width, rc_tabrect.Height);
            Program.Log_Info(MethodBase.GetCurrentMethod(), "fill tab_background with rc:{0}", rc_tabbg.ToString());
            g.FillRectangle(tab_bg, rc_tabbg);

            // main window
            Rectangle rc_bg = new Rectangle(bound_window.Left, bound_window.Top + rc_tabrect.Height,
                bound_window.Width, bound_window.Height - rc_tabrect.Height);
            Program.Log_Info(MethodBase.GetCurrentMethod(), "fill window border with rc:{0}", rc_bg.ToString());
            g.FillRectangle(main_bg, rc_bg);

            // This brush is created and disposed here. The caller owns tab_bg and main_bg.
            Brush brhTransparent = new SolidBrush(UI.TransparentColor);

            Rectangle brgBound = new Rectangle(bound_window.Left,
                       bound_window.Bottom - rc_tabrect.Height,
                       bound_window.Width,
                       rc_tabrect.Height);
            Program.Log_Info(MethodBase.GetCurrentMethod(), "calling DrawOVIRect() to paint rounded rects");
            AppHelpers.DrawOVIRect(g, brgBound, 17, main_bg, brhTransparent, System.Drawing.Drawing2D.SmoothingMode.None);
            brhTransparent.Dispose();
        }

        private void MainBackground_DrawBackground(object sender, Prodige.Drawing.DrawEventArgs e)
        {
            Program.Log_Info(MethodBase.GetCurrentMethod(),
                "start draw background clip:{0} bg-color:{1}",
                e.ClipRectangle.ToString(), e.BackgroundColor.ToString());

            // Only logs the clip and color, then does the default background drawing.
            e.DrawBackground();
        }
    }
}
