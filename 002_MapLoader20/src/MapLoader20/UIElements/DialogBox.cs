/*
 * General message box whose OK and Cancel buttons appear only when given a label, with
 * DialogResult recording which was clicked. After construction, SetMessage sets the text, title
 * and labels. It measures the text with MeasureString, places the buttons under it and stretches
 * the background, while HandleKey maps Return and Escape onto the visible buttons.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using Prodige.Drawing;
using Prodige.Drawing.Styles;

using Size = System.Drawing.Size;
using Graphics = System.Drawing.Graphics;


namespace MapLoader20.UIElements
{
	/// <summary>
	/// Summary description for DialogBox.
	/// </summary>
	public class DialogBox : Picture
	{
		private MsgBoxButton okButton;
		private Prodige.Drawing.Rectangle message;
		private MsgBoxButton cancelButton;
		private Prodige.Drawing.Rectangle background;

		public bool DialogResult
		{
			get { return _dialogResult; }
			set { _dialogResult = value; }
		}
		
		public DialogBox()
		{
			InitializeComponent();

			// Changes the shared "text" style itself, so every element using that style picks up
			// the reading direction, the font and the top alignment.
			Prodige.Drawing.Styles.Style ms = Styles[message.Style];
			ms.TextAppearance.RightToLeft = Program.RightToLeft();
			ms.TextAppearance.FaceName = Program.FontName(Program.MLFonts.MLFONT_LIGHT);
			ms.TextAppearance.VerticalAlignment = StringAlignment.Near;

			Program.SetStyleFont(Styles["mainHeader"], Program.MLFonts.MLFONT_BOLD);
		}

		public bool HandleKey(char key)
		{
			switch (key)
			{
				case '\r': // Return key
					if( okButton.Visible)
					{
						okButton.OnClick(new InputEventArgs());
						return true;
					}
					break;
				case (char)27: // Escape
					if (cancelButton.Visible)
					{
						// Escape goes through the caption's close handler instead of cancelButton,
						// so cancelButton_Click does not run and DialogResult keeps its current
						// value.
						msgBoxCaption1.closeButton1_Click(this, new InputEventArgs());
						return true;
					}
					break;
			}	

			return false;
		}

		public void SetMessage(string message_text, string title, string okLabel, string cancelLabel, Graphics g)
		{
			g.SmoothingMode = SmoothingMode.AntiAlias;
			msgBoxCaption1.Caption = title;

			this.message.Text = message_text;

			okButton.SetImage(okLabel);
			// An empty label hides its button, and the caption's close button follows the Cancel
			// label. Neither label may be null, since Length is read.
			okButton.Visible = okLabel.Length>0;
			cancelButton.SetImage(cancelLabel);
			cancelButton.Visible = cancelLabel.Length>0;
			msgBoxCaption1.CloseButton.Visible = cancelLabel.Length>0;
			
			SizeF size = MeasureString(message_text, g, Styles[this.message.Style].TextAppearance, this.message.Width);
			if(!size.IsEmpty)
			{
				// Rounds the measured height up and adds 5, so 61.3 becomes 67.
				this.message.Height = (float) Math.Ceiling(size.Height)+5.0f;
				if (okButton.Visible)
				{
					float ok_button_left;
					ok_button_left = okButton.Left;
					// A lone visible button is centered: with Width 400 and a 110-wide button it
					// goes at Left + 145. When both buttons show, each keeps its designer x
					// position.
					if (!cancelButton.Visible)
					{
						ok_button_left = Left + ((Width - okButton.Width)/2);
					}
					okButton.Location = new Vector((float) Math.Ceiling(ok_button_left), (float) Math.Ceiling(this.message.Location.Y + size.Height + 20));
				}
				if (cancelButton.Visible)
				{
					float cancel_button_left;
					cancel_button_left = cancelButton.Left;
					if (!okButton.Visible)
					{
						cancel_button_left = Left + ((Width - cancelButton.Width)/2);
					}
					cancelButton.Location = new Vector((float) Math.Ceiling(cancel_button_left), (float) Math.Ceiling(this.message.Location.Y + size.Height + 20));
				}
				background.Height = (int) Math.Ceiling((cancelButton.Visible && !okButton.Visible ? cancelButton : okButton).Bottom + 10);
			}
		}

		public static SizeF MeasureString(string message, Graphics g, TextAppearance ta, float width)
		{
			// Wraps the text at the given width, truncated to a whole number.
			using (Font font = ta.ToFont())
			using (StringFormat format = new StringFormat(StringFormatFlags.NoClip))
				return g.MeasureString(message, font, (int)width, format);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogBox));
			Prodige.Drawing.Styles.Stroke backgroundStroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(112)), ((System.Byte)(113)), ((System.Byte)(107))));
			Prodige.Drawing.Styles.TextAppearance textAppearance1 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.Black);
			Prodige.Drawing.Styles.TextAppearance textAppearance2 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.Black);
			Prodige.Drawing.Styles.Stroke progressBarBgStroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(69)), ((System.Byte)(106))));
			Prodige.Drawing.Styles.Stroke progressBarStroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(179)), ((System.Byte)(0)), ((System.Byte)(124))));
			Prodige.Drawing.Styles.LinearGradientFill progressBarFill = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.Blend);
			Prodige.Drawing.Styles.LinearGradientFill headerFill = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.Blend);
			Prodige.Drawing.Styles.TextAppearance textAppearance3 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
			this.background = new Prodige.Drawing.Rectangle();
			this.message = new Prodige.Drawing.Rectangle();
			this.okButton = new MapLoader20.UIElements.MsgBoxButton();
			this.cancelButton = new MapLoader20.UIElements.MsgBoxButton();
			this.msgBoxCaption1 = new MsgBoxCaption();
			((System.ComponentModel.ISupportInitialize)(this.okButton)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cancelButton)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.msgBoxCaption1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// background
			// 
			this.background.CornerRadii = new Prodige.Drawing.Radii(20, 20);
			resources.ApplyResources(this.background, "background");
			this.background.Style = "background";
			// 
			// message
			// 
			this.message.DrawAction = ShapeDrawAction.DrawString;
			this.message.Enabled = false;
			this.message.Fill = new Prodige.Drawing.Styles.SolidFill(0F);
			resources.ApplyResources(this.message, "message");
			this.message.Style = "text";
			// 
			// okButton
			// 
			resources.ApplyResources(this.okButton, "okButton");
			this.okButton.WindowOperation = Prodige.Drawing.WindowOperation.Close;
			this.okButton.Click += new InputEventHandler(okButton_Click);
			// 
			// cancelButton
			// 
			resources.ApplyResources(this.cancelButton, "cancelButton");
			this.cancelButton.WindowOperation = Prodige.Drawing.WindowOperation.Close;
			this.cancelButton.Click += new InputEventHandler(cancelButton_Click);
			// 
			// msgBoxCaption1
			// 
			this.msgBoxCaption1.Caption = "Nokia Map Loader";
			// 
			// DialogBox
			// 
			this.Elements.AddRange(new Prodige.Drawing.Element[] {
																	 this.background,
																	 this.okButton,
																	 this.message,
																	 this.cancelButton,
																	 this.msgBoxCaption1});
			this.ImageDataObjects.Add(new ImageData("NokiaIcon", (System.Drawing.Image)(new System.ComponentModel.ComponentResourceManager(typeof(DialogBox)).GetObject("$this.ImageDataObjects"))));
			this.ImageDataObjects.Add(new ImageData("MapsIcon", (System.Drawing.Image)(new System.ComponentModel.ComponentResourceManager(typeof(DialogBox)).GetObject("$this.ImageDataObjects1"))));
			backgroundStroke.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
			backgroundStroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			backgroundStroke.Width = 1F;
			resources.ApplyResources(textAppearance1, "textAppearance1");
			textAppearance1.HorizontalAlignment = System.Drawing.StringAlignment.Near;
			textAppearance1.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			resources.ApplyResources(textAppearance2, "textAppearance2");
			textAppearance2.HorizontalAlignment = System.Drawing.StringAlignment.Near;
			textAppearance2.LeftPadding = 0F;
			textAppearance2.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			progressBarBgStroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			progressBarBgStroke.Width = 1F;
			progressBarStroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			progressBarStroke.Width = 1F;
			progressBarFill.Angle = 90F;
			progressBarFill.BlendFocus = 0.36F;
			progressBarFill.BlendFocusScale = 1F;
			progressBarFill.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(229)), ((System.Byte)(157)), ((System.Byte)(191)));
			progressBarFill.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(179)), ((System.Byte)(0)), ((System.Byte)(124)));
			headerFill.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(90)), ((System.Byte)(90)), ((System.Byte)(80)));
			headerFill.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(60)), ((System.Byte)(59)), ((System.Byte)(54)));
			resources.ApplyResources(textAppearance3, "textAppearance3");
			textAppearance3.HorizontalAlignment = System.Drawing.StringAlignment.Near;
			textAppearance3.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			textAppearance3.SizeUnit = System.Drawing.GraphicsUnit.Pixel;
            Styles.Add(new Prodige.Drawing.Styles.Style("background", backgroundStroke, new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(((System.Byte)(201)), ((System.Byte)(201)), ((System.Byte)(201)))), null, null));
            Styles.Add(new Prodige.Drawing.Styles.Style("text_headline", null, null, textAppearance1, null));
            Styles.Add(new Prodige.Drawing.Styles.Style("text", null, null, textAppearance2, null));
            Styles.Add(new Prodige.Drawing.Styles.Style("progressBarBg", progressBarBgStroke, new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(((System.Byte)(94)), ((System.Byte)(141)), ((System.Byte)(167)))), null, null));
            Styles.Add(new Prodige.Drawing.Styles.Style("progressBar", progressBarStroke, progressBarFill, null, null));
            Styles.Add(new Prodige.Drawing.Styles.Style("mainHeader", null, headerFill, textAppearance3, null));
			((System.ComponentModel.ISupportInitialize)(this.okButton)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cancelButton)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.msgBoxCaption1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}

		MsgBoxCaption msgBoxCaption1;

		private bool _dialogResult;

		private void okButton_Click(object sender, InputEventArgs e)
		{
			_dialogResult = true; 
		}

		private void cancelButton_Click(object sender, InputEventArgs e)
		{
			_dialogResult = false; 
		}
	}
}
