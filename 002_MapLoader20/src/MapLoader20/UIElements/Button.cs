/*
 * Draws a clickable picture made of a rounded background rectangle with a text rectangle on top,
 * and switches both elements' style names as the mouse moves over, presses on or leaves the
 * background. The constructor builds the designer elements first. It then copies the five shared
 * button and text styles into the local style collection through UI.Instance.ApplyStyles, so the
 * style names set afterwards resolve locally. Both elements are tagged with all-true LayoutAnchors
 * before a LayoutBuilder is created for this picture, and every bounds read and write goes through
 * that builder.
 */
using System;
using Prodige.Drawing;
using System.Drawing;
using Prodige.Drawing.Styles;

namespace MapLoader20.UIElements
{
	public class Button : Picture
	{
		public Button()
		{
			// InitializeComponent must run first so that background and rectangle1 exist before
			// their tags and styles are set below.
			InitializeComponent();
			UI.Instance.ApplyStyles(
				new string[] { "button_mouse_over", "button_mouse_down", "button_normal", "text_white", "text_black" },
				this.Styles);

			background.Tag = new LayoutAnchor(true, true, true, true);
			rectangle1.Tag = new LayoutAnchor(true, true, true, true);

			this._layoutBuilder = new LayoutBuilder(this);

			background.Style = "button_normal";
			// This replaces the designer's initial "text" style, so the label starts in the same
			// black state that MouseLeave restores.
			rectangle1.Style = "text_black";
		}

		private void GetStyle(string style_name)
		{
			// If the shared collection has a style with this name, any local style with the same
			// name is removed and a clone is added, so the local collection never holds two
			// entries with that name; an unknown name leaves the collection unchanged.
			Prodige.Drawing.Styles.Style s = UI.Instance.Styles[style_name];
			if (s != null)
			{
				Prodige.Drawing.Styles.Style localStyle = this.Styles[style_name];
				if (localStyle != null)
				{
					this.Styles.Remove(localStyle);
				}
				this.Styles.Add(s.Clone());
			}
		}

		private String _text = "button";
		public String Text
		{
			get
			{
				return _text;
			}
			set
			{
				// rectangle1 only receives the text through this setter, so the initial "button"
				// value of _text is not shown until Text is assigned.
				_text = value;
				rectangle1.Text = _text;
			}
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Button));
			this.rectangle1 = new Prodige.Drawing.Rectangle();
			this.background = new Prodige.Drawing.Rectangle();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// rectangle1
			// 
			this.rectangle1.DrawAction = Prodige.Drawing.ShapeDrawAction.FillAndStroke;
			this.rectangle1.Enabled = false;
			resources.ApplyResources(this.rectangle1, "rectangle1");
			this.rectangle1.Style = "text";
			// 
			// background
			// 
			this.background.CornerRadii = new Prodige.Drawing.Radii(5F, 5F);
			resources.ApplyResources(this.background, "background");
			this.background.Style = "button_normal";
			this.background.MouseMove += new Prodige.Drawing.ElementMouseEventHandler(this.background_MouseMove);
			this.background.MouseDown += new Prodige.Drawing.ElementMouseEventHandler(this.background_MouseDown);
			this.background.MouseLeave += new Prodige.Drawing.InputEventHandler(this.background_MouseLeave);
			// 
			// Button
			// 
			this.Elements.AddRange(new Prodige.Drawing.Element[] {
																																										this.background,
																																										this.rectangle1});
			this.ImageDataObjects.Add(new Prodige.Drawing.ImageData("btEnabled", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects")))));
			this.ImageDataObjects.Add(new Prodige.Drawing.ImageData("btHover", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects1")))));
			this.ImageDataObjects.Add(new Prodige.Drawing.ImageData("btSelected", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects2")))));
			Prodige.Drawing.Styles.Stroke stroke3 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(37)), ((System.Byte)(38)), ((System.Byte)(33))));
			stroke3.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			stroke3.Width = 1F;
			Prodige.Drawing.Styles.TextAppearance textAppearance1 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.Black);
			resources.ApplyResources(textAppearance1, "textAppearance1");
			textAppearance1.FillVisible = true;
			textAppearance1.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			Prodige.Drawing.Styles.Stroke stroke4 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(37)), ((System.Byte)(38)), ((System.Byte)(33))));
			stroke4.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			stroke4.Width = 1F;
			Prodige.Drawing.Styles.Stroke stroke5 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(37)), ((System.Byte)(38)), ((System.Byte)(33))));
			stroke5.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			stroke5.Width = 1F;
			Prodige.Drawing.Styles.TextAppearance textAppearance2 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
			textAppearance2.ClipToBounds = true;
			resources.ApplyResources(textAppearance2, "textAppearance2");
			textAppearance2.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			textAppearance2.Trimming = System.Drawing.StringTrimming.None;
			textAppearance2.Wrap = false;
			this.Styles.Add(new Prodige.Drawing.Styles.Style("normal", stroke3, new Prodige.Drawing.Styles.ImageFill("btEnabled", System.Drawing.Drawing2D.WrapMode.Clamp), null, null, "text", Prodige.Drawing.Styles.StylePrecedence.Interactive));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("smallText", null, null, textAppearance1, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("mouse_over", stroke4, new Prodige.Drawing.Styles.ImageFill("btHover", System.Drawing.Drawing2D.WrapMode.Clamp), null, null, "text", Prodige.Drawing.Styles.StylePrecedence.Interactive));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("mouse_down", stroke5, new Prodige.Drawing.Styles.ImageFill("btSelected", System.Drawing.Drawing2D.WrapMode.Clamp), null, null, "text", Prodige.Drawing.Styles.StylePrecedence.Interactive));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("text", null, new Prodige.Drawing.Styles.SolidFill(0F), textAppearance2, null));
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
			// A Button value of 0 means no mouse button is held, so moving while pressed keeps the
			// mouse_down look that MouseDown set.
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
		  // Bounds changes go entirely through the LayoutBuilder, and its result is returned
		  // unchanged.
		  return _layoutBuilder.SetBoundsCore(newBounds, changes);
		}

		protected override Prodige.Drawing.FRectangle GetBoundsCore()
		{
		  // An empty builder rectangle means no layout bounds are recorded yet, so the base
		  // picture's bounds are used instead.
		  if (_layoutBuilder.Bounds.IsEmpty)
		  {
		    return base.GetBoundsCore ();
      }
		  return _layoutBuilder.Bounds;
		}
		#endregion

	}
}
