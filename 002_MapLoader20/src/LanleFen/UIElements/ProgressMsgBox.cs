/*
 * A drawn progress box with download and save progress bars, a remaining-time label, a
 * current-region line, a movable header with a close button, and a cancel button. The constructor
 * builds the elements and then localizes the labels, applies the right-to-left setting and swaps
 * in the application fonts. Callers update it through SetProgress, SetCurrentRegion and
 * ShowTransferComponents. HandleKey turns Escape into a cancel click.
 */
using System.Resources;
using System.Collections.Generic;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using Rectangle = Prodige.Drawing.Rectangle;
using Image = Prodige.Drawing.Image;

namespace LanleFen.UIElements {
	/// <summary>
	/// Message box showing the download and save progress of maps
	/// </summary>
	public class ProgressMsgBox : Picture {
		private ProgressBar downloadProgressBar;
		private Rectangle progress0;
		private Rectangle progress50;
		private Rectangle progress100;
		private Rectangle remainingLabel;
		public MsgBoxButton cancelButton;
		private Rectangle background;
		private Rectangle currentMapText;
		/// <summary>
		/// Holds the localized prefix, read once in the constructor. SetProgress puts it in front
		/// of every remaining-time text.
		/// </summary>
		string remainingDownloadTimeString;
		private Path path1;
		private	Image image1;
		private PointText pointText1;
		public	CloseButton closeButton1;
		private ProgressBar saveProgressBar;
		private Rectangle downloadProgressBarLabel;
		private Rectangle saveProgressBarLabel;

		public bool HandleKey(char key)
		{
			switch(key)
			{
				// Character 27 is Escape, which simulates a click on the cancel button and reports
				// the key as handled. Every other key returns false.
				case (char)27:
					cancelButton.OnClick(new InputEventArgs());
					return true;
			}
			return false;	//user did not handle key
		}

		public ProgressMsgBox()
		{
			InitializeComponent();

			cancelButton.SetImage("cancel");

			remainingDownloadTimeString = Program.GetString("REMAININGDOWNLOADTIME");
			saveProgressBarLabel.Text=Program.GetString("SAVINGPROGRESSLBL");
			downloadProgressBarLabel.Text=Program.GetString("DOWNLOADPROGRESSLBL");
			// These labels get their look from a shared Style and may have no TextAppearance of
			// their own. One is created first so that RightToLeft can be set per element.
			if (downloadProgressBarLabel.TextAppearance == null)
				downloadProgressBarLabel.TextAppearance = new TextAppearance();
			downloadProgressBarLabel.TextAppearance.RightToLeft = Program.RightToLeft();
			if (saveProgressBarLabel.TextAppearance == null)
				saveProgressBarLabel.TextAppearance = new TextAppearance();
			saveProgressBarLabel.TextAppearance.RightToLeft = Program.RightToLeft();
			if (currentMapText.TextAppearance == null)
				currentMapText.TextAppearance = new TextAppearance();
			currentMapText.TextAppearance.RightToLeft = Program.RightToLeft();
			if (remainingLabel.TextAppearance == null)
				remainingLabel.TextAppearance = new TextAppearance();
			remainingLabel.TextAppearance.RightToLeft = Program.RightToLeft();
			// The percentage labels always get a TextAppearance in InitializeComponent, so they
			// need no null check before the face name is replaced.
			progress0.TextAppearance.FaceName = Program.FontName(Program.MLFonts.MLFont_Light);
			progress50.TextAppearance.FaceName = Program.FontName(Program.MLFonts.MLFont_Light);
			progress100.TextAppearance.FaceName = Program.FontName(Program.MLFonts.MLFont_Light);

			Program.SetStyleFont(Styles["text_headline"],Program.MLFonts.MLFont_Bold);
			Program.SetStyleFont(Styles["text"],Program.MLFonts.MLFont_Light);
			Program.SetStyleFont(Styles["text_small"],Program.MLFonts.MLFont_Light);
			Program.SetStyleFont(Styles["mainHeader"],Program.MLFonts.MLFont_Bold);

			// This overrides the Close operation set in InitializeComponent. The inner red
			// button's click handler still closes the parent form when a canvas is present.
			this.closeButton1.WindowOperation=WindowOperation.None;

			Program.CHS_Hack(this.Elements);
		}

		/// <summary>
		/// shows or hides the save progress bar and its label
		/// </summary>
		/// <param name="show">true to show the save progress components</param>
		public void ShowTransferComponents(bool show) {
			// Only the save bar and its label are toggled. The download bar always stays visible.
			saveProgressBar.Visible=show;
			saveProgressBarLabel.Visible=show;
		}

		/// <summary>
		/// updates the progress bars and labels
		/// </summary>
		/// <remarks>If percent_transfer is set to zero then the Remaining label is displayed.</remarks>
		public void SetProgress(double percent, double percent_transfer, long seconds_remaining, bool transfer_mode, bool transfer_tick) {
			// In transfer mode the download bar keeps its last value, and only the save bar moves.
			if (!transfer_mode) {
				downloadProgressBar.SetProgress(percent);
			}

			// The comparison is exact. A percent_transfer of 0 shows the label, while 0.5 hides
			// it.
			remainingLabel.Visible=(percent_transfer==0); //show remaining download time if no progress is yet made on country transfer			
			saveProgressBar.SetProgress(percent_transfer);
			// The text is rebuilt even while the label is hidden. A seconds_remaining of -1 yields
			// the prefix followed by " ...", and any other value is formatted as a time span.
			remainingLabel.Text=remainingDownloadTimeString+" "+(seconds_remaining!=-1? AppHelpers.format_time_span(seconds_remaining) : "...");
		}

		/// <summary>
		/// shows the current action like 'Downloading'
		/// and the region name
		/// </summary>
		/// <param name="action_name">action like 'Downloading'</param>
		/// <param name="region_name">region name, a country or a continent</param>
		public void SetCurrentRegion(string action_name,string region_name,int region_index,int region_count) {
			// A region_count of 0 leaves the index out. An index of 1 and a count of 3 give "
			// (1/3)", so right-to-left reads "Downloading (1/3) Andorra" and left-to-right reads
			// "Downloading Andorra (1/3)".
			string index_string="";
			if (region_count != 0) {
				index_string=" ("+region_index+"/"+region_count+")";
			}

			//a little hackish--if RTL then put the index at the beginning
			if (currentMapText.TextAppearance.RightToLeft)
				currentMapText.Text = action_name+index_string+" "+region_name;
			else
				currentMapText.Text = action_name+" "+region_name+index_string;
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		void InitializeComponent()
		{
			Prodige.Drawing.Styles.TextAppearance progress0TextAppearance = new TextAppearance(System.Drawing.Color.White);
			Prodige.Drawing.Styles.TextAppearance progress50TextAppearance = new TextAppearance(System.Drawing.Color.White);
			Prodige.Drawing.Styles.TextAppearance progress100TextAppearance = new TextAppearance(System.Drawing.Color.White);
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressMsgBox));
			Prodige.Drawing.Styles.Stroke backgroundStroke = new Stroke(Color.FromArgb(112, 113, 107));
			Prodige.Drawing.Styles.TextAppearance headlineTextAppearance = new TextAppearance(Color.Black);
			Prodige.Drawing.Styles.TextAppearance textTextAppearance = new TextAppearance(Color.Black);
			Prodige.Drawing.Styles.Stroke progressBarBgStroke = new Stroke(Color.FromArgb(0, 69, 106));
			Prodige.Drawing.Styles.Stroke progressBarStroke = new Stroke(Color.FromArgb(179, 0, 124));
			Prodige.Drawing.Styles.LinearGradientFill progressBarFill = new LinearGradientFill(GradientType.ForwardDiagonal);
			Prodige.Drawing.Styles.TextAppearance smallTextAppearance = new TextAppearance(Color.Black);
			Prodige.Drawing.Styles.LinearGradientFill mainHeaderFill = new LinearGradientFill(GradientType.ForwardDiagonal);
			Prodige.Drawing.Styles.TextAppearance mainHeaderTextAppearance = new TextAppearance(Color.White);
			this.background = new Rectangle();
			this.progress0 = new Rectangle();
			this.progress50 = new Rectangle();
			this.progress100 = new Rectangle();
			this.remainingLabel = new Rectangle();
			this.currentMapText = new Rectangle();
			this.path1 = new Path();
			this.image1 = new Image();
			this.pointText1 = new PointText();
			this.downloadProgressBarLabel = new Rectangle();
			this.saveProgressBarLabel = new Rectangle();
			this.downloadProgressBar = new ProgressBar();
			this.cancelButton = new MsgBoxButton();
			this.closeButton1 = new CloseButton();
			this.saveProgressBar = new ProgressBar();
			((System.ComponentModel.ISupportInitialize)(this.downloadProgressBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cancelButton)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.closeButton1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.saveProgressBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// background
			// 
			this.background.CornerRadii = new Radii(2f, 2f);
			this.background.Location = new Vector(0f, 0f);
			this.background.Size = new FSize(364f, 245f);
			this.background.Style = "background";
			// 
			// progress0
			// 
			this.progress0.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
			this.progress0.Fill = new SolidFill(0f);
			this.progress0.Location = new Vector(45f, 100f);
			this.progress0.Size = new FSize(36f, 18f);
			this.progress0.Text = "0%";
			progress0TextAppearance.FaceName = "Tahoma";
			progress0TextAppearance.HorizontalAlignment = System.Drawing.StringAlignment.Near;
			progress0TextAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			progress0TextAppearance.Size = 9f;
			this.progress0.TextAppearance = progress0TextAppearance;
			// 
			// progress50
			// 
			this.progress50.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
			this.progress50.Fill = new SolidFill(0f);
			this.progress50.Location = new Vector(185f, 100f);
			this.progress50.Size = new FSize(36f, 18f);
			this.progress50.Text = "50%";
			progress50TextAppearance.FaceName = "Tahoma";
			progress50TextAppearance.HorizontalAlignment = System.Drawing.StringAlignment.Near;
			progress50TextAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			progress50TextAppearance.Size = 9f;
			this.progress50.TextAppearance = progress50TextAppearance;
			// 
			// progress100
			// 
			this.progress100.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
			this.progress100.Fill = new SolidFill(0f);
			this.progress100.Location = new Vector(312f, 100f);
			this.progress100.Size = new FSize(49f, 18f);
			this.progress100.Text = "100%";
			progress100TextAppearance.FaceName = "Tahoma";
			progress100TextAppearance.HorizontalAlignment = System.Drawing.StringAlignment.Near;
			progress100TextAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			progress100TextAppearance.Size = 9f;
			this.progress100.TextAppearance = progress100TextAppearance;
			// 
			// remainingLabel
			// 
			this.remainingLabel.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
			this.remainingLabel.Fill = new SolidFill(0f);
			this.remainingLabel.Location = new Vector(30f, 165f);
			this.remainingLabel.Size = new FSize(290f, 18f);
			this.remainingLabel.Style = "text_small";
			this.remainingLabel.Text = "Remaining download time: 4:32";
			// 
			// currentMapText
			// 
			this.currentMapText.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
			this.currentMapText.Fill = new SolidFill(0f);
			this.currentMapText.Location = new Vector(30f, 142f);
			this.currentMapText.Size = new FSize(290f, 18f);
			this.currentMapText.Style = "text_small";
			this.currentMapText.Text = "Current map: Andorra (1/3)";
			// 
			// path1
			// 
			this.path1.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
			this.path1.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
																			   new Prodige.Drawing.PathPoint(361.1099f, 0.9000040f, Prodige.Drawing.PointType.Start),
																			   new Prodige.Drawing.PathPoint(362.2090f, 0.9000000f, Prodige.Drawing.PointType.Arc),
																			   new Prodige.Drawing.PathPoint(363.1000f, 1.959175f, Prodige.Drawing.PointType.Curve),
																			   new Prodige.Drawing.PathPoint(363.1000f, 3.265731f),
																			   new Prodige.Drawing.PathPoint(363.1000f, 37.90000f),
																			   new Prodige.Drawing.PathPoint(0.9000300f, 37.90000f),
																			   new Prodige.Drawing.PathPoint(0.9000000f, 3.265735f),
																			   new Prodige.Drawing.PathPoint(0.9000000f, 1.959177f, Prodige.Drawing.PointType.Arc),
																			   new Prodige.Drawing.PathPoint(1.791019f, 0.9000040f, Prodige.Drawing.PointType.Curve),
																			   new Prodige.Drawing.PathPoint(2.890110f, 0.9000000f, Prodige.Drawing.PointType.Line, true)});
			this.path1.Style = "mainHeader";
			this.path1.WindowOperation = Prodige.Drawing.WindowOperation.Move;
			// 
			// image1
			// 
			this.image1.ImageData = "NokiaIcon";
			this.image1.Location = new Vector(10f, 11f);
			this.image1.Size = new FSize(16f, 16f);
			// 
			// pointText1
			// 
			this.pointText1.Location = new Vector(89.66025f, 20f);
			this.pointText1.Style = "mainHeader";
			this.pointText1.Text = "Nokia Map Loader";
			// 
			// downloadProgressBarLabel
			// 
			this.downloadProgressBarLabel.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
			this.downloadProgressBarLabel.Fill = new SolidFill(0f);
			this.downloadProgressBarLabel.Location = new Vector(37f, 60f);
			this.downloadProgressBarLabel.Size = new FSize(290f, 18f);
			this.downloadProgressBarLabel.Style = "text_small";
			this.downloadProgressBarLabel.Text = "Download";
			// 
			// saveProgressBarLabel
			// 
			this.saveProgressBarLabel.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
			this.saveProgressBarLabel.Fill = new SolidFill(0f);
			this.saveProgressBarLabel.Location = new Vector(37f, 101f);
			this.saveProgressBarLabel.Size = new FSize(290f, 18f);
			this.saveProgressBarLabel.Style = "text_small";
			this.saveProgressBarLabel.Text = "Save to storage medium";
			// 
			// downloadProgressBar
			// 
			this.downloadProgressBar.Location = new Vector(34.45f, 77f);
			// 
			// cancelButton
			// 
			this.cancelButton.Location = new Vector(163f, 195f);
			// 
			// closeButton1
			// 
			this.closeButton1.Location = new Vector(336.064f, 9.431999f);
			this.closeButton1.WindowOperation = Prodige.Drawing.WindowOperation.Close;
			// 
			// saveProgressBar
			// 
			this.saveProgressBar.Location = new Vector(34.45f, 118f);
			// 
			// ProgressMsgBox
			// 
			this.Elements.AddRange(new Prodige.Drawing.Element[] {
																	 this.background,
																	 this.downloadProgressBar,
																	 this.remainingLabel,
																	 this.cancelButton,
																	 this.currentMapText,
																	 this.path1,
																	 this.image1,
																	 this.pointText1,
																	 this.closeButton1,
																	 this.saveProgressBar,
																	 this.downloadProgressBarLabel,
																	 this.saveProgressBarLabel});
			this.ImageDataObjects.Add(new ImageData("NokiaIcon", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects")))));
			backgroundStroke.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
			backgroundStroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			backgroundStroke.Width = 1f;
			headlineTextAppearance.FaceName = "Nokia Standard Multiscript";
			headlineTextAppearance.HorizontalAlignment = System.Drawing.StringAlignment.Near;
			headlineTextAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			headlineTextAppearance.Size = 14f;
			textTextAppearance.FaceName = "Nokia Standard Light";
			textTextAppearance.HorizontalAlignment = System.Drawing.StringAlignment.Near;
			textTextAppearance.LeftPadding = 0f;
			textTextAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			textTextAppearance.Size = 11f;
			progressBarBgStroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			progressBarBgStroke.Width = 1f;
			progressBarStroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			progressBarStroke.Width = 1f;
			progressBarFill.Angle = 90f;
			progressBarFill.BlendFocus = 0.36f;
			progressBarFill.BlendFocusScale = 1f;
			progressBarFill.EndColor = System.Drawing.Color.FromArgb(229, 157, 191);
			progressBarFill.StartColor = System.Drawing.Color.FromArgb(179, 0, 124);
			smallTextAppearance.FaceName = "Nokia Standard Light";
			smallTextAppearance.HorizontalAlignment = System.Drawing.StringAlignment.Near;
			smallTextAppearance.LeftPadding = 0f;
			smallTextAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			smallTextAppearance.Size = 9f;
			mainHeaderFill.EndColor = System.Drawing.Color.FromArgb(90, 90, 80);
			mainHeaderFill.StartColor = System.Drawing.Color.FromArgb(60, 59, 54);
			mainHeaderTextAppearance.FaceName = "Nokia Standard Multiscript";
			mainHeaderTextAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			mainHeaderTextAppearance.Size = 15f;
			mainHeaderTextAppearance.SizeUnit = System.Drawing.GraphicsUnit.Pixel;
			this.Styles.Add(new Prodige.Drawing.Styles.Style("background", backgroundStroke, new SolidFill(Color.FromArgb(201, 201, 201)), null, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("text_headline", null, null, headlineTextAppearance, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("text", null, null, textTextAppearance, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("progressBarBg", progressBarBgStroke, new SolidFill(Color.FromArgb(94, 141, 167)), null, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("progressBar", progressBarStroke, progressBarFill, null, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("text_small", null, null, smallTextAppearance, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("mainHeader", null, mainHeaderFill, mainHeaderTextAppearance, null));
			((System.ComponentModel.ISupportInitialize)(this.downloadProgressBar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cancelButton)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.closeButton1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.saveProgressBar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}
		#endregion
	}
}
