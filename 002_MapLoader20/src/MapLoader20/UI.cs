/*
 * Holds the application's shared look in one place: fixed colors, paddings and a title font as
 * static fields, plus one instance built once that owns a set of named drawing styles. The private
 * constructor fills that set through CreateStyles, and the instance is reached only through
 * Instance. Forms either read the styles directly through Styles or call ApplyStyles to copy
 * clones of chosen styles into their own collection. Copying clones means a form can change its
 * copies without touching these templates.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace MapLoader20
{
    /// <summary>
    /// Various GUI elements and properties
    /// </summary>
    public sealed class UI
    {
        /// <summary>
        /// Filled once by CreateStyles in the constructor and never rebuilt afterwards.
        /// </summary>
        private StyleCollection _styles;

        #region FIELDS

        public static readonly Color TitleColor = Color.WhiteSmoke;
        public static readonly Color TitleShadowColor = Color.Empty;

        public static readonly Color PageEmptyBGColor = Color.WhiteSmoke;
        public static readonly Color PageEmptyFGColor = Color.Black;
        public static readonly Color PageMapsBGColor = Color.FromArgb(2, 76, 28);
        public static readonly Color PageMapsFGColor = Color.White;
        public static readonly Color PageVoiceBGColor = Color.FromArgb(175, 212, 240);
        public static readonly Color PageVoiceFGColor = Color.Black;
        public static readonly Color PageShopBGColor = Color.FromArgb(228, 14, 98);
        public static readonly Color PageShopFGColor = Color.White;

        public readonly static int SizingBorderWidth = 11;
        public readonly static int SizingCornerOffset = 16;

        public readonly static Padding ClientAreaPadding = new Padding(5, 34, 5, 5);

        public static readonly Padding TitlePadding = new Padding(6, 4, 6, 2);
        public static readonly Padding IconPadding = new Padding(8, 9, 0, 0);
        public static readonly Font TitleFont = new Font("Nokia Standard Multiscript", 12, FontStyle.Bold);

        public static readonly Color TransparentColor = Color.FromArgb(255, 0, 255);

        /// <summary>
        /// Instance field, unlike the static colors around it. Its value is copied into the strokes
        /// of the mouse-over and mouse-down button styles when CreateStyles runs.
        /// </summary>
        private Color _caption_background = Color.FromArgb(68, 165, 28);
        public System.Drawing.Color CaptionBackground { get { return _caption_background; } }
        public static readonly Color ListDownloadBackColor1 = Color.FromArgb(244, 244, 244);
        public static readonly Color ListDownloadBackColor2 = Color.FromArgb(227, 227, 227);
        public static readonly Color ListDownloadTextColor = Color.Black;
        public static readonly Color ListDownloadSelectionColor1 = Color.FromArgb(68, 165, 28);
        public static readonly Color ListDownloadSelectionColor2 = Color.FromArgb(150, 232, 115);
        public static readonly Color ListDownloadSelectionTextColor = Color.White;
        
        private Color _tab_area = Color.WhiteSmoke;
        public System.Drawing.Color TabArea { get { return _tab_area; } }
        #endregion

        /// <summary>
        /// Created during type initialization, so CreateStyles runs exactly once for the process.
        /// The private constructor keeps this the only instance.
        /// </summary>
        private static readonly UI instance = new UI();
        public static UI Instance
        {
            get
            {
                return instance;
            }
        }
        private UI()
        {
            this._styles = new StyleCollection();
            this.CreateStyles();
        }

        public Prodige.Drawing.Styles.StyleCollection Styles { get { return _styles; } }
        /// <summary>
        /// For each name, looks it up in the shared set and skips it silently if it is not there.
        /// Otherwise it removes any same-named style from the target and adds a Clone() of the
        /// shared one. The target therefore ends with this class's version, not a second entry, and
        /// edits to it do not reach the template. A name listed twice simply replaces the first
        /// copy.
        /// </summary>
        public void ApplyStyles(string[] style_names, Prodige.Drawing.Styles.StyleCollection styles)
        {
            foreach (string style_name in style_names)
            {
                Prodige.Drawing.Styles.Style style = _styles[style_name];
                if (style != null)
                {
                    // remove old
                    Prodige.Drawing.Styles.Style clone_style = styles[style_name];
                    if (clone_style != null)
                    {
                        styles.Remove(clone_style);
                    }
                    // add new
                    styles.Add((Prodige.Drawing.Styles.Style)style.Clone());
                }
            }
        }

        /// <summary>
        /// Builds five styles: white and black text, and three button states (normal, mouse over,
        /// mouse down) that share a 2-wide solid stroke and a four-stop vertical gradient.
        /// </summary>
        private void CreateStyles()
        {
            // Styles
            Color base1 = Color.FromArgb(244, 244, 244);
            Color base1dark75 = Color.FromArgb(222, 222, 222);
            Color base1dark50 = Color.FromArgb(211, 211, 211);
            Color base1dark0 = Color.FromArgb(188, 188, 188);

            // Both text styles use the program's right-to-left setting, clip to bounds, never wrap
            // or trim, and center vertically.
            TextAppearance tapp = new TextAppearance(System.Drawing.Color.White);
			tapp.RightToLeft = Program.RightToLeft();
			tapp.ClipToBounds = true;
			tapp.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            tapp.Trimming = StringTrimming.None;
            tapp.Wrap = false;
            tapp.VerticalAlignment = StringAlignment.Center;
            Style style = new Style("text_white", null, new SolidFill(0), tapp, null);
            this._styles.Add(style);

            tapp = new TextAppearance(Color.Black);
            tapp.RightToLeft = Program.RightToLeft();
            tapp.ClipToBounds = true;
            tapp.RenderingHint = TextRenderingHint.AntiAlias;
            tapp.Trimming = StringTrimming.None;
            tapp.Wrap = false;
            tapp.VerticalAlignment = StringAlignment.Center;
            style = new Style("text_black", null, new SolidFill(0), tapp, null);
            this._styles.Add(style);

            Stroke stroke = new Stroke(Color.White);
            stroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            stroke.Width = 2;
            LinearGradientFill gradfill = new LinearGradientFill(GradientType.Rectilinear);
            gradfill.Angle = 90;
            // The two stops at 0.5 give an abrupt change of color halfway along the gradient, not
            // a smooth blend, so the button face is split into two tones.
            gradfill.GradientColors.AddRange(new GradientColor[] {
				new GradientColor(0f, base1),
				new GradientColor(0.5f,base1dark75),
				new GradientColor(0.5f,base1dark50),
				new GradientColor(1f, base1dark0)});
            style = new Style("button_normal", stroke, gradfill, null, null);
            this._styles.Add(style);

            // The locals are reused with darker values for the hover state. Styles already added
            // keep their own values because Color is a struct.
            base1dark50 = Color.FromArgb(130, 130, 130);
            base1dark0 = Color.FromArgb(64, 64, 64);

            stroke = new Stroke(_caption_background);
            stroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            stroke.Width = 2;
            gradfill = new LinearGradientFill(GradientType.Rectilinear);
            gradfill.Angle = 90;
            gradfill.GradientColors.AddRange(new GradientColor[] {
				new GradientColor(0f, Color.FromArgb(192, 192, 192)),
				new GradientColor(0.5f,base1dark50),
				new GradientColor(0.5f,Color.FromArgb(126, 126, 126)),
				new GradientColor(1f, base1dark0)});
            style = new Style("button_mouse_over", stroke, gradfill, null, null);
            this._styles.Add(style);

            // Only the bottom stop darkens further. base1dark50 keeps 130 from the hover style, so
            // mouse-down differs from mouse-over only at the top stop (220 vs 192) and the bottom
            // stop (40 vs 64).
            base1dark0 = Color.FromArgb(40, 40, 40);

            stroke = new Stroke(_caption_background);
			stroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            stroke.Width = 2;
            gradfill = new LinearGradientFill(GradientType.Rectilinear);
            gradfill.Angle = 90;
            gradfill.GradientColors.AddRange(new GradientColor[] {
				new GradientColor(0f, Color.FromArgb(220, 220, 220)),
				new GradientColor(0.5f,base1dark50),
				new GradientColor(0.5f,Color.FromArgb(126, 126, 126)),
				new GradientColor(1f, base1dark0)});
            style = new Style("button_mouse_down", stroke, gradfill, null, null);
            this._styles.Add(style);
        }
    }
}
