/*
 * Shows a message box with a title, a message whose height fits its text, a checkbox and an OK
 * button, mirrored for right-to-left languages when the program asks for it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Prodige.Drawing;
using System.IO;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using Prodige;

namespace LanleFen.UIElements
{
	public class HelpMsgBox : Prodige.Drawing.Picture
	{
		private LanleFen.UIElements.MsgBoxButton okButton;
		private LanleFen.UIElements.CheckBox checkBox;
		private Prodige.Drawing.Rectangle message;
		private Prodige.Drawing.Path path1;
		private Prodige.Drawing.Image image1;
		private Prodige.Drawing.PointText pointText1;
		private LanleFen.UIElements.CloseButton closeButton1;
		private Prodige.Drawing.Rectangle background;
		
		/// <summary>
		/// Exposes the checkbox so callers can read or set it.
		/// </summary>
		public CheckBox CheckBox
		{
			get
			{
				return checkBox;
			}
		}

		public HelpMsgBox()
		{
			InitializeComponent();
			checkBox.WindowOperation = Prodige.Drawing.WindowOperation.Default;
			// In right-to-left mode the checkbox is mirrored across the background. With a
			// background width of 360, a left of 20 and a box width of 100, it moves to 240.
			checkBox.Left = Program.RightToLeft() ? background.Width - checkBox.Left - checkBox.Width : checkBox.Left;

			message.TextAppearance.RightToLeft = Program.RightToLeft();
			message.TextAppearance.FaceName = Program.FontName(Program.MLFonts.MLFont_Light);
			Program.SetStyleFont(this.Styles["mainHeader"], Program.MLFonts.MLFont_Bold);

			Program.CHS_Hack(this.Elements);
		}

		/// <summary>
		/// Sizes the message to its measured text, then places the checkbox 20 units below it, the
		/// OK button 20 below the checkbox, and the background edge 10 past the button. The order
		/// matters because each step reads the bottom of the element placed before it. If
		/// measurement returns an empty size, the designer layout stays unchanged.
		/// </summary>
		public void SetMessage(string checkboxLabel, string message, string title, Graphics g)
		{
			this.message.Text = message;
			this.checkBox.Text = checkboxLabel;
			this.pointText1.Text = title;

			SizeF sz = MsgBox.MeasureString(message, g, this.message.TextAppearance, this.message.Width);
			if (!sz.IsEmpty)
			{
				this.message.Size = new FSize(sz.Width, sz.Height);
				checkBox.Location = new Prodige.Drawing.Vector(this.message.Left, this.message.Location.Y + sz.Height + 20);
				okButton.Location = new Prodige.Drawing.Vector(okButton.Left, checkBox.Bottom + 20);
				background.Height = okButton.Bottom + 10;
			}
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HelpMsgBox));
			Prodige.Drawing.Styles.TextAppearance textAppearance1 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0))));
			Prodige.Drawing.Styles.TextAppearance textAppearance2 = new Prodige.Drawing.Styles.TextAppearance();
			Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(112)), ((System.Byte)(113)), ((System.Byte)(107))));
			Prodige.Drawing.Styles.TextAppearance textAppearance3 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.Black);
			Prodige.Drawing.Styles.TextAppearance textAppearance4 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.Black);
			Prodige.Drawing.Styles.Stroke stroke2 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(69)), ((System.Byte)(106))));
			Prodige.Drawing.Styles.Stroke stroke3 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(179)), ((System.Byte)(0)), ((System.Byte)(124))));
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill1 = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.LinearGradient);
			Prodige.Drawing.Styles.Stroke stroke4 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(179)), ((System.Byte)(0)), ((System.Byte)(124))));
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill2 = new Prodige.Drawing.Styles.LinearGradientFill();
			Prodige.Drawing.Styles.TextAppearance textAppearance5 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill3 = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.LinearGradient);
			Prodige.Drawing.Styles.TextAppearance textAppearance6 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
			this.background = new Prodige.Drawing.Rectangle();
			this.message = new Prodige.Drawing.Rectangle();
			this.path1 = new Prodige.Drawing.Path();
			this.image1 = new Prodige.Drawing.Image();
			this.pointText1 = new Prodige.Drawing.PointText();
			this.okButton = new LanleFen.UIElements.MsgBoxButton();
			this.checkBox = new LanleFen.UIElements.CheckBox();
			this.closeButton1 = new LanleFen.UIElements.CloseButton();
			((System.ComponentModel.ISupportInitialize)(this.okButton)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.closeButton1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.background.CornerRadii = new Prodige.Drawing.Radii(2F, 2F);
			resources.ApplyResources(this.background, "background");
			this.background.Style = "background";
			this.message.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
			this.message.Enabled = false;
			this.message.Fill = new Prodige.Drawing.Styles.SolidFill(0F);
			resources.ApplyResources(this.message, "message");
			resources.ApplyResources(textAppearance1, "textAppearance1");
			textAppearance1.HorizontalAlignment = System.Drawing.StringAlignment.Near;
			textAppearance1.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			this.message.TextAppearance = textAppearance1;
			this.path1.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
			this.path1.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
																			   new Prodige.Drawing.PathPoint(361.1099F, 0.900004F, Prodige.Drawing.PointType.Move),
																			   new Prodige.Drawing.PathPoint(362.209F, 0.9F, Prodige.Drawing.PointType.Line),
																			   new Prodige.Drawing.PathPoint(363.1F, 1.959175F, Prodige.Drawing.PointType.Bezier),
																			   new Prodige.Drawing.PathPoint(363.1F, 3.265731F),
																			   new Prodige.Drawing.PathPoint(363.1F, 37.9F),
																			   new Prodige.Drawing.PathPoint(0.90003F, 37.9F),
																			   new Prodige.Drawing.PathPoint(0.9F, 3.265735F),
																			   new Prodige.Drawing.PathPoint(0.9F, 1.959177F, Prodige.Drawing.PointType.Line),
																			   new Prodige.Drawing.PathPoint(1.791019F, 0.900004F, Prodige.Drawing.PointType.Bezier),
																			   new Prodige.Drawing.PathPoint(2.89011F, 0.9F, Prodige.Drawing.PointType.Bezier3, true)});
			this.path1.Style = "mainHeader";
			this.path1.WindowOperation = Prodige.Drawing.WindowOperation.Move;
			this.image1.ImageData = "NokiaIcon";
			resources.ApplyResources(this.image1, "image1");
			resources.ApplyResources(this.pointText1, "pointText1");
			this.pointText1.Style = "mainHeader";
			resources.ApplyResources(this.okButton, "okButton");
			this.okButton.WindowOperation = Prodige.Drawing.WindowOperation.Close;
			this.checkBox.Checked = false;
			this.checkBox.FontSize = 8F;
			resources.ApplyResources(this.checkBox, "checkBox");
			textAppearance2.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			this.checkBox.TextAppearance = textAppearance2;
			this.checkBox.WindowOperation = Prodige.Drawing.WindowOperation.None;
			resources.ApplyResources(this.closeButton1, "closeButton1");
			this.closeButton1.WindowOperation = Prodige.Drawing.WindowOperation.Close;
			this.Elements.AddRange(new Prodige.Drawing.Element[] {
																	 this.background,
																	 this.okButton,
																	 this.checkBox,
																	 this.message,
																	 this.path1,
																	 this.image1,
																	 this.pointText1,
																	 this.closeButton1});
			this.ImageDataObjects.Add(new Prodige.Drawing.ImageData("NokiaIcon", (System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects"))));
			stroke1.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
			stroke1.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			stroke1.Width = 1F;
			resources.ApplyResources(textAppearance3, "textAppearance3");
			textAppearance3.HorizontalAlignment = System.Drawing.StringAlignment.Near;
			textAppearance3.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			resources.ApplyResources(textAppearance4, "textAppearance4");
			textAppearance4.HorizontalAlignment = System.Drawing.StringAlignment.Near;
			textAppearance4.LeftPadding = 0F;
			textAppearance4.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			stroke2.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			stroke2.Width = 1F;
			stroke3.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			stroke3.Width = 1F;
			linearGradientFill1.Angle = 90F;
			linearGradientFill1.BlendFocus = 0.36F;
			linearGradientFill1.BlendFocusScale = 1F;
			linearGradientFill1.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(229)), ((System.Byte)(157)), ((System.Byte)(191)));
			linearGradientFill1.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(179)), ((System.Byte)(0)), ((System.Byte)(124)));
			stroke4.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			stroke4.Width = 1F;
			linearGradientFill2.Angle = 90F;
			linearGradientFill2.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(179)), ((System.Byte)(0)), ((System.Byte)(124)));
			linearGradientFill2.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(229)), ((System.Byte)(157)), ((System.Byte)(191)));
			resources.ApplyResources(textAppearance5, "textAppearance5");
			textAppearance5.HotkeyDisplay = Prodige.Drawing.Styles.HotkeyDisplay.Show;
			textAppearance5.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			linearGradientFill3.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(90)), ((System.Byte)(90)), ((System.Byte)(80)));
			linearGradientFill3.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(60)), ((System.Byte)(59)), ((System.Byte)(54)));
			resources.ApplyResources(textAppearance6, "textAppearance6");
			textAppearance6.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			textAppearance6.SizeUnit = System.Drawing.GraphicsUnit.Pixel;
			this.Styles.Add(new Prodige.Drawing.Styles.Style("background", stroke1, new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(((System.Byte)(201)), ((System.Byte)(201)), ((System.Byte)(201)))), null, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("text_headline", null, null, textAppearance3, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("text", null, null, textAppearance4, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("progressBarBg", stroke2, new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(((System.Byte)(94)), ((System.Byte)(141)), ((System.Byte)(167)))), null, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("progressBar", stroke3, linearGradientFill1, null, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("normal", stroke4, linearGradientFill2, textAppearance5, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("mainHeader", null, linearGradientFill3, textAppearance6, null));
			((System.ComponentModel.ISupportInitialize)(this.okButton)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.closeButton1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}
		#endregion
	}
}
