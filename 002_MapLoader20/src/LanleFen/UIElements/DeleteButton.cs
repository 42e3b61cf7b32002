/*
 * Draws a rounded gradient button with a localized, single-line label. Its background style
 * changes between normal, mouse_over and mouse_down on mouse events. Setting and reading its
 * bounds go through a LayoutBuilder, which places the elements by the anchors set in the
 * constructor.
 */
using System.Drawing;
using System.Windows.Forms;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using System.Drawing.Drawing2D;

namespace LanleFen.UIElements
{
	/// <summary>
	/// Button to delete all downloaded maps.
	/// </summary>
	public class DeleteButton : Picture
	{
		#region Element Tags
		private Prodige.Drawing.Rectangle background;
		private Prodige.Drawing.Rectangle rectangle1;
		#endregion

		private LayoutBuilder _layoutBuilder;

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeleteButton));
			TextAppearance textAppearance1 = new TextAppearance(Color.White);
			Style style1 = new Prodige.Drawing.Styles.Style("normal", new Prodige.Drawing.Styles.Stroke(Color.FromArgb(37,38,33), DashStyle.Solid, 1f), new LinearGradientFill(GradientType.Custom, new GradientColor[] {
				   new GradientColor(0f, System.Drawing.Color.FromArgb(93, 93, 95)),
				   new GradientColor(0.5f, System.Drawing.Color.FromArgb(70, 70, 72)),
				   new GradientColor(0.5f, System.Drawing.Color.FromArgb(60, 60, 60)),
				   new GradientColor(1f, System.Drawing.Color.FromArgb(45, 45, 45))}, 90F));
			TextAppearance textAppearance2 = new TextAppearance(Color.White);
			textAppearance2.ClipToBounds = true;
			resources.ApplyResources(textAppearance2, "textAppearance2");
			textAppearance2.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			textAppearance2.Trimming = StringTrimming.EllipsisCharacter;
			textAppearance2.Wrap = false;
			Style style2 = new Prodige.Drawing.Styles.Style("text", null, new SolidFill(0f), textAppearance2, null);
			TextAppearance textAppearance3 = new TextAppearance(Color.White);
			resources.ApplyResources(textAppearance3, "textAppearance3");
			textAppearance3.FillVisible = true;
			textAppearance3.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			Style style3 = new Prodige.Drawing.Styles.Style("smallText", null, new SolidFill(0f), textAppearance3, null);
			Style style4 = new Prodige.Drawing.Styles.Style("mouse_over", new Prodige.Drawing.Styles.Stroke(Color.FromArgb(37,38,33), DashStyle.Solid, 1f), new LinearGradientFill(GradientType.Custom, new GradientColor[] {
				new GradientColor(0f, System.Drawing.Color.FromArgb(2, 152, 189)),
				new GradientColor(0.5f, System.Drawing.Color.FromArgb(1, 103, 128)),
				new GradientColor(0.5f, System.Drawing.Color.FromArgb(1, 91, 115)),
				new GradientColor(1f, System.Drawing.Color.FromArgb(2, 79, 97))}, 90F));
			Style style5 = new Prodige.Drawing.Styles.Style("mouse_down", new Prodige.Drawing.Styles.Stroke(Color.FromArgb(37, 38, 33), DashStyle.Solid, 1f), new LinearGradientFill(GradientType.Custom, new GradientColor[] {
				new GradientColor(0f, System.Drawing.Color.FromArgb(0, 137, 171)),
				new GradientColor(0.5f, System.Drawing.Color.FromArgb(3, 84, 111)),
				new GradientColor(0.5f, System.Drawing.Color.FromArgb(0, 72, 86)),
				new GradientColor(1f, System.Drawing.Color.FromArgb(1, 55, 67))}, 90F));
			rectangle1 = new Prodige.Drawing.Rectangle();
			background = new Prodige.Drawing.Rectangle();
			((System.ComponentModel.ISupportInitialize)this).BeginInit();
			// 
			// Style
			// 
			Styles.Add(style1);
			Styles.Add(style2);
			Styles.Add(style3);
			Styles.Add(style4);
			Styles.Add(style5);
			//
			// rectangle1
			// 
			rectangle1.DrawAction = ShapeDrawAction.Fill;
			rectangle1.Enabled = false;
			resources.ApplyResources(rectangle1, "rectangle1");
			rectangle1.Style = "text";
			// 
			// textAppearance1
			// 
			resources.ApplyResources(textAppearance1, "textAppearance1");
			textAppearance1.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			textAppearance1.Wrap = true;
			rectangle1.TextAppearance = textAppearance1;
			// 
			// background
			// 
			background.CornerRadii = new Prodige.Drawing.Radii(5f, 5f);
			resources.ApplyResources(background, "background");
			background.Style = "normal";
			background.MouseMove += new Prodige.Drawing.ElementMouseEventHandler(this.background_MouseMove);
			background.MouseDown += new Prodige.Drawing.ElementMouseEventHandler(this.background_MouseDown);
			background.MouseLeave += new InputEventHandler(this.background_MouseLeave);
			//
			// DeleteButton
			//
			Elements.AddRange(new Prodige.Drawing.Element[] {
				background,
				rectangle1});
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}

		/// <summary>
		/// Constructs a DeleteButton
		/// </summary>
		public DeleteButton() : base()
		{
			InitializeComponent();

			// Set Element Tags
			background.Tag = new LayoutAnchor(false, false, true, true, true, false);
			// The anchors have to be set before the LayoutBuilder is created from this picture.
			rectangle1.Tag = new LayoutAnchor(true, true, true, true);

			_layoutBuilder = new LayoutBuilder(this);

			// Set text for multi-language
			rectangle1.Text = Program.GetString("CLEARMAPS");
			rectangle1.TextAppearance.RightToLeft = Program.RightToLeft();
			// set font
			rectangle1.TextAppearance.FaceName = Program.FontName(Program.MLFonts.MLFont_Light);
			rectangle1.TextAppearance.VerticalAlignment = StringAlignment.Center;
			// The shared "text" style gets the same light font as the label, so both use one face.
			Styles["text"].TextAppearance.FaceName = Program.FontName(Program.MLFonts.MLFont_Light);
		}

		private void background_Click(object sender, InputEventArgs e)
		{
		}

		private void background_MouseDown(object sender, Prodige.Drawing.ElementMouseEventArgs e)
		{
			background.Style="mouse_down";
		}
	
		private void background_MouseLeave(object sender, InputEventArgs e)
		{
			background.Style="normal";
		}

		private void background_MouseMove(object sender, Prodige.Drawing.ElementMouseEventArgs e)
		{
			// The style switches to mouse_over only while no button is held, so mouse_down stays
			// in place during a press.
			if (e.Button == MouseButtons.None)
			{
				background.Style="mouse_over";
			}
		}

		private void SystemButton_MouseHover(object sender, InputEventArgs e)
		{
			background.Style="mouse_over";
		}

		protected override bool SetBoundsCore(Prodige.Drawing.FRectangle newBounds, BoundsChanges changes)
		{
			return _layoutBuilder.SetBoundsCore(newBounds, changes);
		}

		protected override Prodige.Drawing.FRectangle GetBoundsCore()
		{
			// Until the layout builder has bounds, the base bounds are used.
			if (_layoutBuilder.Bounds.IsEmpty) 
				return base.GetBoundsCore();
			return _layoutBuilder.Bounds;
		}
	}
}
