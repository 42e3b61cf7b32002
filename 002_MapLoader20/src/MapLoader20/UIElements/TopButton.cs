/*
 * Tab header button that draws a rounded tab and switches pages when clicked. All buttons share
 * one static active button: a click makes this button active, notifies the previously active one
 * through the leave callback, restyles both, brings this tab to the front through the tab manager,
 * and then fires the enter callback. Each button builds its page lazily through a factory
 * delegate, the first time GetPage is read. Bounds are read from and written to a LayoutBuilder
 * once it holds non-empty bounds. Mouse hover picks between active and inactive hover styles.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using Prodige.Drawing;

namespace MapLoader20.UIElements {
    public class TopButton : Prodige.Drawing.Picture 
    {
        public delegate void ButtonEvent(TopButton button);
        public delegate Page_ML CreatePageEvent(object param, int id);

        private ButtonEvent _leave_button;
        private ButtonEvent _enter_button;
        private CreatePageEvent _create_page;
        public Page_ML _page;
        private object _page_create_param;
        private TabBackground _tab_manager;
        private LayoutBuilder _layoutBuilder;
        private int _idx;
        private string _caption;
        /// <summary>
        /// Shared by every TopButton, so at most one tab is active across the application.
        /// </summary>
        private static TopButton _active = null;

        private Prodige.Drawing.Pie round_left;
        private Prodige.Drawing.Pie round_right;
        private Prodige.Drawing.Rectangle rect_top;
        private Prodige.Drawing.Rectangle rect_bottom;
        private Prodige.Drawing.PointText tab_label;
        private Prodige.Drawing.Group background;

        public Page_ML Page
        {
            get
            {
                // Null until GetPage has been read at least once.
                return _page;
            }
        }

        public Page_ML GetPage
        {
            get
            {
                if (_page == null)
                {
                    // Created once with the stored parameter and this button's index, then cached
                    // for later reads.
                    _page = _create_page(_page_create_param, _idx);  
                }
                return _page;
            }
        }

        public static TopButton Active
        {
            get { return TopButton._active; }
            set
            {
                // Runs the click path for the new value, which makes it active, so setting Active
                // has the same callbacks and restyling as a user click.
                value.OnButtonClick();
            }
        }

        public int Index
        {
            get { return _idx; }
        }

        private void InitializeLayout()
        {
            // Pinned left and top with no scaling, so under LayoutEngine.Layout the background
            // keeps its offset and size.
            background.Tag = new LayoutAnchor(true, true, false, false);
            _layoutBuilder = new LayoutBuilder(this);
            // Tabs sit side by side by index, with a 1-pixel overlap of the tab bottom; for
            // example, with a width of 138, index 2 is placed at x 276.
            this.Location = new Vector(_idx * this.Width, _tab_manager.TabBottom() - this.Height + 1);
        }

        /// <summary>
        /// The fields must be set before InitializeLayout, which reads _idx and _tab_manager;
        /// InitializeComponent must come first because it creates the background group.
        /// </summary>
        public TopButton(CreatePageEvent create_page_event, object create_param, string caption, Color color, Color text_color, int idx, TabBackground tab_manager, ButtonEvent on_enter, ButtonEvent on_leave) {
            _tab_manager = tab_manager;
            _idx = idx;
            _create_page = create_page_event;
            _page_create_param = create_param;
            _caption = caption;
            _enter_button = on_enter;
            _leave_button = on_leave;

            InitializeComponent();
            InitializeLayout();
            
            // Overrides the face name from the designer with the application's bold font on the
            // shared base style.
            this.Styles["background"].TextAppearance.FaceName = Program.FontName(Program.MLFonts.MLFONT_BOLD);
            SetStyleNormal();
            this.Text = _caption;
            this.Color = color;
            this.TextColor = text_color;
        }

        public string Text
        {
            get { return _caption; }
            set {
                _caption = value;
                tab_label.Text = _caption;
            }
        }

        private Color _bg_color;
        public Color Color
        {
            get { return _bg_color; }
            private set
            {
                _bg_color = value;
                // Writes into the "background" style, which the active, inactive and hover styles
                // name as their base.
                Styles["background"].Fill = new Prodige.Drawing.Styles.SolidFill(value);
            }
        }

        private Color _fg_color;
        public Color TextColor
        {
            get { return _fg_color; }
            private set
            {
                _fg_color = value;
                Styles["background"].TextAppearance.Color = value;
            }
        }
        
        #region Windows Form Designer generated code

        private void InitializeComponent() {
            Prodige.Drawing.Styles.Stroke stroke4 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.White);
            Prodige.Drawing.Styles.TextAppearance textappearance1 = new Prodige.Drawing.Styles.TextAppearance();
            Prodige.Drawing.Styles.TextAppearance textappearance2 = new Prodige.Drawing.Styles.TextAppearance();
            Prodige.Drawing.Styles.TextAppearance textappearance3 = new Prodige.Drawing.Styles.TextAppearance();
            this.round_left = new Prodige.Drawing.Pie();
            this.round_right = new Prodige.Drawing.Pie();
            this.rect_top = new Prodige.Drawing.Rectangle();
            this.rect_bottom = new Prodige.Drawing.Rectangle();
            this.tab_label = new Prodige.Drawing.PointText();
            this.background = new Prodige.Drawing.Group();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // round_left
            // 
            this.round_left.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            this.round_left.Location = new Prodige.Drawing.Vector(0F, 0F);
            this.round_left.Size = new Prodige.Drawing.FSize(31F, 31F);
            // 
            // round_right
            // 
            this.round_right.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            this.round_right.Location = new Prodige.Drawing.Vector(107F, 0F);
            this.round_right.Size = new Prodige.Drawing.FSize(31F, 31F);
            this.round_right.StartAngle = 270F;
            // 
            // rect_top
            // 
            this.rect_top.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            this.rect_top.Location = new Prodige.Drawing.Vector(14F, 0F);
            this.rect_top.Size = new Prodige.Drawing.FSize(110F, 16F);
            // 
            // rect_bottom
            // 
            this.rect_bottom.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            this.rect_bottom.Location = new Prodige.Drawing.Vector(0F, 15F);
            this.rect_bottom.Size = new Prodige.Drawing.FSize(138F, 15F);
            // 
            // tab_label
            // 
            this.tab_label.Enabled = false;
            this.tab_label.Location = new Prodige.Drawing.Vector(69F, 17F);
            this.tab_label.Style = "button_active";
            this.tab_label.Text = "Region";
            // 
            // background
            // 
            this.background.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.round_left,
            this.round_right,
            this.rect_top,
            this.rect_bottom,
            this.tab_label});
            this.background.Style = "button_active";
            // 
            // TopRegionButton
            // 
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.background});
            stroke4.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            stroke4.Width = 3F;
            textappearance1.ClipToBounds = true;
            textappearance1.FaceName = "Nokia Standard Multiscript";
            textappearance1.FillVisible = true;
            textappearance1.HorizontalAlignment = System.Drawing.StringAlignment.Center;
            textappearance1.IncludeTrailingSpaces = false;
            textappearance1.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textappearance1.Size = 12F;
            textappearance1.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            textappearance1.VerticalAlignment = System.Drawing.StringAlignment.Center;
            textappearance1.Wrap = true;
            textappearance2.FontStyle = System.Drawing.FontStyle.Bold;
            textappearance2.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textappearance3.FaceName = "Nokia Standard Multiscript";
            textappearance3.FontStyle = System.Drawing.FontStyle.Bold;
            textappearance3.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.Styles.Add(new Prodige.Drawing.Styles.Style("background", stroke4, new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))))), textappearance1, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("button_active", null, null, null, null, "background", Prodige.Drawing.Styles.StylePrecedence.Before));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("button_inactive_over", null, null, textappearance2, null, "background", Prodige.Drawing.Styles.StylePrecedence.Before));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("button_inactive", null, null, null, null, "background", Prodige.Drawing.Styles.StylePrecedence.Before));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("button_active_over", null, null, textappearance3, null, "background", Prodige.Drawing.Styles.StylePrecedence.Before));
            this.MouseLeave += new Prodige.Drawing.InputEventHandler(this.background_MouseLeave);
            this.MouseEnter += new Prodige.Drawing.InputEventHandler(this.background_MouseEnter);
            this.Click += new Prodige.Drawing.InputEventHandler(this.TopRegionButton_Click);
            this.MouseHover += new Prodige.Drawing.InputEventHandler(this.background_MouseHover);
            
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion

        protected override bool SetBoundsCore(FRectangle newBounds, BoundsChanges changes) {
            // All bounds changes are handed to the LayoutBuilder rather than the base Picture.
            return _layoutBuilder.SetBoundsCore(newBounds, changes);
        }


        override protected FRectangle GetBoundsCore() {
            // Falls back to the base bounds until the builder has recorded a non-empty rectangle.
            if (_layoutBuilder.Bounds.IsEmpty) {
                return base.GetBoundsCore();
            }
            else {
                return _layoutBuilder.Bounds;
            }
        }


        /// <summary>
        /// The style depends on the shared active button, so it must be reapplied whenever _active
        /// changes.
        /// </summary>
        private void SetStyleNormal()
        {
            if (TopButton._active == this)
            {
                background.Style = "button_active";
                tab_label.Style = "button_active";
            }
            else
            {
                background.Style = "button_inactive";
                tab_label.Style = "button_inactive";
            }
        }
        
        private void SetStyleHover()
        {
            if (TopButton._active == this)
            {
                background.Style = "button_active_over";
                tab_label.Style = "button_active_over";
            }
            else
            {
                background.Style = "button_inactive_over";
                tab_label.Style = "button_inactive_over";
            }
        }

        private void OnButtonClick()
        {
            TopButton old_active = TopButton._active;

            // _active is updated before the old button is restyled, so its SetStyleNormal picks
            // the inactive style; clicking the already active button calls leave and enter on
            // itself.
            TopButton._active = this;
            if (null != old_active)
            {
                _leave_button(old_active);
                old_active.SetStyleNormal();
            }
            SetStyleNormal();
            // Brought to the front before the enter callback runs.
            _tab_manager.BringTopButtonToFront(this);
            _enter_button(TopButton._active);
        }

        private void TopRegionButton_Click(object sender, Prodige.Drawing.InputEventArgs e) 
        {
            OnButtonClick();
        }

        private void background_MouseLeave(object sender, Prodige.Drawing.InputEventArgs e) 
        {
            // Restores the normal style for whichever active state the button has now.
            SetStyleNormal();
        }

        private void background_MouseHover(object sender, Prodige.Drawing.InputEventArgs e) 
        {
            SetStyleHover();
        }

        private void background_MouseEnter(object sender, Prodige.Drawing.InputEventArgs e) 
        {
            SetStyleHover();
        }
    }
}
