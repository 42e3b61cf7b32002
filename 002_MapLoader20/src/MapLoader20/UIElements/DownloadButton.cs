/*
 * Draws the download-maps button: a rounded background rectangle with a localized label on top,
 * whose styles switch on hover, press and leave. The constructor builds the designer elements and
 * pulls the shared button and text styles into the local collection. It then anchors both elements
 * and creates a LayoutBuilder over them. Finally it sets the label from Program.GetString and
 * changes the black and white text appearances to size 9, bold and wrapping. Bounds are read from
 * and written through the LayoutBuilder.
 */
using Prodige.Drawing;
using System.Drawing;
using System.Text;
using Prodige.Drawing.Styles;

namespace MapLoader20.UIElements
{
	public class DownloadButton : Picture
	{
		public DownloadButton()
		{
			InitializeComponent();
			UI.Instance.ApplyStyles(
				new string[] { "button_mouse_over", "button_mouse_down", "button_normal", "text_white", "text_black" },
				this.Styles);

			background.Tag = new LayoutAnchor(false, false, true, true, true, false);
			rectangle1.Tag = new LayoutAnchor(true, true, true, true);

      this._layoutBuilder = new LayoutBuilder(this);

			// The designer's fixed "Download maps" text is replaced by the localized string for
			// the DOWNLOADMAPS key.
			rectangle1.Text = Program.GetString("DOWNLOADMAPS");

      // The styles keep these text appearances for drawing the label, so they are not disposed here.
      TextAppearance textApp = this.Styles["text_black"].TextAppearance;
      textApp.Size = 9;
      // Wrapping lets longer localized labels break over lines inside the label rectangle, which
      // is 104.4 by 25 units.
      textApp.Wrap = true;
      textApp.FaceName = Program.FontName(Program.MLFonts.MLFONT_BOLD);

      textApp = this.Styles["text_white"].TextAppearance;
      textApp.Size = 9;
      textApp.Wrap = true;
      textApp.FaceName = Program.FontName(Program.MLFonts.MLFONT_BOLD);
		}

		#region Designer-generated code
		private Prodige.Drawing.Rectangle background;
		private Prodige.Drawing.Rectangle rectangle1;
    private LayoutBuilder _layoutBuilder;

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() 
		{
			Prodige.Drawing.Styles.TextAppearance textAppearance1 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
			Prodige.Drawing.Styles.TextAppearance textAppearance2 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
			this.rectangle1 = new Prodige.Drawing.Rectangle();
			this.background = new Prodige.Drawing.Rectangle();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// rectangle1
			// 
			this.rectangle1.DrawAction = Prodige.Drawing.ShapeDrawAction.FillAndStroke;
			this.rectangle1.Enabled = false;
			this.rectangle1.Location = new Prodige.Drawing.Vector(5F, 6F);
			this.rectangle1.Size = new Prodige.Drawing.FSize(104.4086F, 25F);
			this.rectangle1.Style = "text_black";
			this.rectangle1.Text = "Download maps";
			// 
			// background
			// 
			this.background.CornerRadii = new Prodige.Drawing.Radii(5F, 5F);
			this.background.Location = new Prodige.Drawing.Vector(0F, 0F);
			this.background.Size = new Prodige.Drawing.FSize(115F, 38F);
			this.background.Style = "button_normal";
			this.background.MouseMove += new Prodige.Drawing.ElementMouseEventHandler(this.background_MouseMove);
			this.background.MouseDown += new Prodige.Drawing.ElementMouseEventHandler(this.background_MouseDown);
			this.background.MouseLeave += new Prodige.Drawing.InputEventHandler(this.background_MouseLeave);
			// 
			// DownloadButton
			// 
			this.Elements.AddRange(new Prodige.Drawing.Element[] {
																										 this.background,
																										 this.rectangle1});
			textAppearance1.ClipToBounds = true;
			textAppearance1.FaceName = "Nokia Standard Multiscript";
			textAppearance1.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			textAppearance1.Size = 9F;
			textAppearance1.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
			textAppearance1.Wrap = false;
			textAppearance2.FaceName = "Nokia Standard Multiscript";
			textAppearance2.FillVisible = true;
			textAppearance2.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			textAppearance2.Size = 7F;
			this.Styles.Add(new Prodige.Drawing.Styles.Style("text_black", null, new Prodige.Drawing.Styles.SolidFill(0F), textAppearance1, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("smallText", null, new Prodige.Drawing.Styles.SolidFill(0F), textAppearance2, null));
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}
		#endregion

		private void background_Click(object sender, Prodige.Drawing.InputEventArgs e)
		{
		
		}

		private void background_MouseDown(object sender, Prodige.Drawing.ElementMouseEventArgs e)
		{
			background.Style = "button_mouse_down";
			rectangle1.Style = "text_white";
		}

		private void background_MouseLeave(object sender, Prodige.Drawing.InputEventArgs e)
		{
			background.Style = "button_normal";
			rectangle1.Style = "text_black";
		}

		private void background_MouseMove(object sender, Prodige.Drawing.ElementMouseEventArgs e)
		{
			// A Button value of 0 means no mouse button is down; while one is held, the pressed
			// styles set by MouseDown remain.
			if (e.Button == 0)
			{
				background.Style = "button_mouse_over";
				rectangle1.Style = "text_white";
			}
		}

		private void SystemButton_MouseHover(object sender, Prodige.Drawing.InputEventArgs e)
		{
			background.Style = "button_mouse_over";
			rectangle1.Style = "text_white";
		}

		protected override bool SetBoundsCore(Prodige.Drawing.FRectangle newBounds, Prodige.Drawing.BoundsChanges changes)
		{
		  // The LayoutBuilder decides how a bounds change is applied, and its result is passed
		  // back unchanged.
		  return _layoutBuilder.SetBoundsCore(newBounds, changes);
		}

		protected override Prodige.Drawing.FRectangle GetBoundsCore()
		{
		  // Until the builder records bounds, the base picture's bounds are reported instead.
		  if (_layoutBuilder.Bounds.IsEmpty)
      {
        return base.GetBoundsCore ();
      }
		  return _layoutBuilder.Bounds;
		}
		#endregion

	}
}
