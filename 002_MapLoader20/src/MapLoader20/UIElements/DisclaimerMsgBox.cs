/*
 * Shows a fixed disclaimer with Accept and Cancel buttons and records in DialogResult which one
 * was clicked. The caller supplies the text through SetMessage, which resizes the message and
 * moves the buttons and background to fit, while HandleKey maps Return and Escape onto the two
 * buttons.
 */
using System;
using System.Drawing.Drawing2D;
using Graphics = System.Drawing.Graphics;

using Prodige.Drawing;
using Prodige.Drawing.Styles;

namespace MapLoader20.UIElements
{
	/// <summary>
	/// Summary description for DisclaimerMsgBox.
	/// </summary>
	public class DisclaimerMsgBox : Picture
	{
		private Rectangle message;
		private Button buttonAccept;
		private Button buttonCancel;
		private Rectangle background;

		public DisclaimerMsgBox()
		{
			InitializeComponent();

			// Runs after InitializeComponent because the message element and the mainHeader style
			// exist only once it has built them.
			message.TextAppearance.RightToLeft = Program.RightToLeft();
			message.TextAppearance.FaceName = Program.FontName(Program.MLFonts.MLFONT_LIGHT);
			Program.SetStyleFont(Styles["mainHeader"], Program.MLFonts.MLFONT_BOLD);
			buttonAccept.Text = Program.GetString("_ACCEPT");
			buttonCancel.Text = Program.GetString("CANCEL");
		}

		public bool DialogResult
		{
			get { return _dialogResult; }
			set { _dialogResult = value; }
		}

		/// <summary>
		/// Any other key returns false so the caller can handle it.
		/// </summary>
		public bool HandleKey(char key)
		{
			switch (key)
			{
				case '\r': // Return key
					buttonAccept.OnClick(new InputEventArgs());
					return true;
				case (char) 27: // Escape
					buttonCancel.OnClick(new InputEventArgs());
					return true;
				default:
					return false;
			}
		}

		public void SetMessage(string message, string title, Graphics g)
		{
			g.SmoothingMode = SmoothingMode.AntiAlias;
			msgBoxCaption1.Caption = title;
			this.message.Text = message;

			// Both buttons go 20 below the measured text, and the background ends 10 below Accept.
			// For example, text at Y 52 with height 100 puts the buttons at 172, and with 35-high
			// buttons the background height becomes 217. An empty size leaves the designer layout
			// unchanged.
			System.Drawing.SizeF size = MsgBox.MeasureString(message, g, this.message.TextAppearance, Width);
			if (!size.IsEmpty)
			{
				this.message.Size = new FSize(size.Width, size.Height);
				buttonAccept.Top = this.message.Location.Y + size.Height + 20;
				buttonCancel.Top = this.message.Location.Y + size.Height + 20;
				background.Height = buttonAccept.Bottom + 10;
			}
		}

		private void InitializeComponent()
		{
			Prodige.Drawing.Styles.Stroke backgroundStroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(112)), ((System.Byte)(113)), ((System.Byte)(107))));
			Prodige.Drawing.Styles.TextAppearance headlineText = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.Black);
			Prodige.Drawing.Styles.TextAppearance bodyText = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.Black);
			Prodige.Drawing.Styles.Stroke progressBarBgStroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(69)), ((System.Byte)(106))));
			Prodige.Drawing.Styles.Stroke progressBarStroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(179)), ((System.Byte)(0)), ((System.Byte)(124))));
			Prodige.Drawing.Styles.LinearGradientFill progressBarFill = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.Blend);
			Prodige.Drawing.Styles.Stroke normalStroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(179)), ((System.Byte)(0)), ((System.Byte)(124))));
			Prodige.Drawing.Styles.LinearGradientFill normalFill = new Prodige.Drawing.Styles.LinearGradientFill();
			Prodige.Drawing.Styles.TextAppearance normalText = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
			Prodige.Drawing.Styles.LinearGradientFill headerFill = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.Blend);
			Prodige.Drawing.Styles.TextAppearance headerText = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
			this.background = new Prodige.Drawing.Rectangle();
			this.message = new Prodige.Drawing.Rectangle();
			this.buttonAccept = new MapLoader20.UIElements.Button();
			this.buttonCancel = new MapLoader20.UIElements.Button();
			this.msgBoxCaption1 = new MsgBoxCaption();
			((System.ComponentModel.ISupportInitialize)(this.buttonAccept)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.buttonCancel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.msgBoxCaption1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// background
			// 
			this.background.CornerRadii = new Prodige.Drawing.Radii(20, 20);
			this.background.Location = new Prodige.Drawing.Vector(0F, 0F);
			this.background.Size = new Prodige.Drawing.FSize(436, 460);
			this.background.Style = "background";
			// 
			// message
			// 
			this.message.DrawAction = ShapeDrawAction.DrawString;
			this.message.Enabled = false;
			this.message.Fill = new Prodige.Drawing.Styles.SolidFill(0F);
			this.message.Location = new Prodige.Drawing.Vector(27F, 52F);
			this.message.Size = new Prodige.Drawing.FSize(310F, 18F);
			this.message.Text = "Test";
			this.message.TextAppearance = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0))));
            this.message.TextAppearance.FaceName = "Nokia Standard Light";
			this.message.TextAppearance.HorizontalAlignment = System.Drawing.StringAlignment.Near;
			this.message.TextAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			// 
			// buttonAccept
			// 
			this.buttonAccept.Location = new Prodige.Drawing.Vector(92F, 189F);
			this.buttonAccept.Size = new Prodige.Drawing.FSize(110F, 35F);
			this.buttonAccept.Text = "Accept";
			this.buttonAccept.WindowOperation = Prodige.Drawing.WindowOperation.Close;
			this.buttonAccept.Click += new InputEventHandler(buttonAccept_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Location = new Prodige.Drawing.Vector(223F, 189F);
			this.buttonCancel.Size = new Prodige.Drawing.FSize(110F, 35F);
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.WindowOperation = Prodige.Drawing.WindowOperation.Close;
			this.buttonCancel.Click += new InputEventHandler(buttonCancel_Click);
			// 
			// msgBoxCaption1
			// 
			this.msgBoxCaption1.Caption = "Nokia Map Loader";
			this.msgBoxCaption1.Size = new Prodige.Drawing.FSize(434F, 37F);
			// 
			// DisclaimerMsgBox
			// 
			this.Elements.AddRange(new Prodige.Drawing.Element[] {
																	 this.background,
																	 this.message,
																	 this.buttonAccept,
																	 this.buttonCancel,
																	 this.msgBoxCaption1});
			this.ImageDataObjects.Add(new ImageData("NokiaIcon", ((System.Drawing.Image)(new System.ComponentModel.ComponentResourceManager(typeof(DisclaimerMsgBox)).GetObject("$this.ImageDataObjects")))));
			backgroundStroke.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
			backgroundStroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			backgroundStroke.Width = 1F;
			headlineText.HorizontalAlignment = System.Drawing.StringAlignment.Near;
			headlineText.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			bodyText.FaceName = "Nokia Standard Multiscript";
			bodyText.HorizontalAlignment = System.Drawing.StringAlignment.Near;
			bodyText.LeftPadding = 0F;
			bodyText.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			bodyText.Size = 14F;
			progressBarBgStroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			progressBarBgStroke.Width = 1F;
			progressBarStroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			progressBarStroke.Width = 1F;
			progressBarFill.Angle = 90F;
			progressBarFill.BlendFocus = 0.36F;
			progressBarFill.BlendFocusScale = 1F;
			progressBarFill.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(229)), ((System.Byte)(157)), ((System.Byte)(191)));
			progressBarFill.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(179)), ((System.Byte)(0)), ((System.Byte)(124)));
			normalStroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			normalStroke.Width = 1F;
			normalFill.Angle = 90F;
			normalFill.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(179)), ((System.Byte)(0)), ((System.Byte)(124)));
			normalFill.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(229)), ((System.Byte)(157)), ((System.Byte)(191)));
			normalText.FaceName = "Nokia Standard Light";
			normalText.HotkeyDisplay = Prodige.Drawing.Styles.HotkeyDisplay.Show;
			normalText.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			normalText.Size = 12F;
			headerFill.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(90)), ((System.Byte)(90)), ((System.Byte)(80)));
			headerFill.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(60)), ((System.Byte)(59)), ((System.Byte)(54)));
			headerText.FaceName = "Nokia Standard Multiscript";
			headerText.HorizontalAlignment = System.Drawing.StringAlignment.Near;
			headerText.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			headerText.Size = 15F;
			headerText.SizeUnit = System.Drawing.GraphicsUnit.Pixel;
            Styles.Add(new Prodige.Drawing.Styles.Style("background", backgroundStroke, new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(((System.Byte)(201)), ((System.Byte)(201)), ((System.Byte)(201)))), null, null));
            Styles.Add(new Prodige.Drawing.Styles.Style("text_headline", null, null, headlineText, null));
            Styles.Add(new Prodige.Drawing.Styles.Style("text", null, null, bodyText, null));
            Styles.Add(new Prodige.Drawing.Styles.Style("progressBarBg", progressBarBgStroke, new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(((System.Byte)(94)), ((System.Byte)(141)), ((System.Byte)(167)))), null, null));
            Styles.Add(new Prodige.Drawing.Styles.Style("progressBar", progressBarStroke, progressBarFill, null, null));
            Styles.Add(new Prodige.Drawing.Styles.Style("normal", normalStroke, normalFill, normalText, null));
            Styles.Add(new Prodige.Drawing.Styles.Style("mainHeader", null, headerFill, headerText, null));
			((System.ComponentModel.ISupportInitialize)(this.buttonAccept)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.buttonCancel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.msgBoxCaption1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}

		private MsgBoxCaption msgBoxCaption1;

		private bool _dialogResult=false;

		private void buttonAccept_Click(object sender, InputEventArgs e)
		{
			_dialogResult = true; 
		}

		private void buttonCancel_Click(object sender, InputEventArgs e)
		{
			_dialogResult = false; 
		}
	}
}
