/*
 * Shows a progress dialog for map transfers, drawn as a picture of shapes. It has a download bar,
 * a save bar, labels for the current region and the remaining time, and a cancel button. The
 * constructor first builds and positions the elements and their local styles in
 * InitializeComponent, then swaps in localized texts, fonts and right-to-left settings. That order
 * matters, because the style lookups need the styles InitializeComponent adds. After construction
 * the owner drives the dialog with SetProgress, SetCurrentRegion, EnableCancel and
 * ShowTransferComponents. Escape is routed through HandleKey into a click on the cancel button.
 */
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace MapLoader20.UIElements
{
	public class ProgressMsgBox : Prodige.Drawing.Picture
	{
        private Prodige.Drawing.Rectangle background;
		private ProgressBar downloadProgressBar;
		private Prodige.Drawing.Rectangle progress0;
		private Prodige.Drawing.Rectangle progress50;
		private Prodige.Drawing.Rectangle progress100;
		private Prodige.Drawing.Rectangle remainingLabel;
		private Prodige.Drawing.Rectangle currentMapText;
		private Prodige.Drawing.Rectangle downloadProgressBarLabel;
		private Prodige.Drawing.Rectangle saveProgressBarLabel;
		/// <summary>
		/// Public so the owner can attach to its click.
		/// </summary>
		public MsgBoxButton cancelButton;

		/// <summary>
		/// Returns true only for Escape, after passing a synthetic click to the cancel button.
		/// Returns false for any other key so the caller can handle it.
		/// </summary>
		public bool HandleKey(Char key)
		{
			switch(key)
			{
				case (Char)27: // esc
					// Send click signal to cancel button
					cancelButton.OnClick(new InputEventArgs());
					return true;
			}
			return false;
		}
	
		/// <summary>
		/// Localized prefix read once in the constructor and reused on every SetProgress.
		/// </summary>
		private string remainingDownloadTimeString;
		private ProgressBar saveProgressBar;
		private MsgBoxCaption msgBoxCaption1;

		public ProgressMsgBox()
		{
			InitializeComponent();
			this.cancelButton.SetImage("cancel");
            this.msgBoxCaption1.Caption = Program.AppTitle;
			this.remainingDownloadTimeString = Program.GetString("REMAININGDOWNLOADTIME");

			this.saveProgressBarLabel.Text = Program.GetString("SAVINGPROGRESSLBL");
			this.downloadProgressBarLabel.Text = Program.GetString("DOWNLOADPROGRESSLBL");
            // These labels get only a style name in InitializeComponent and no own TextAppearance,
            // so one is created before RightToLeft can be set.
            if (this.downloadProgressBarLabel.TextAppearance == null)
                this.downloadProgressBarLabel.TextAppearance = new Prodige.Drawing.Styles.TextAppearance();
            this.downloadProgressBarLabel.TextAppearance.RightToLeft = Program.RightToLeft();

            if (this.saveProgressBarLabel.TextAppearance == null)
                this.saveProgressBarLabel.TextAppearance = new Prodige.Drawing.Styles.TextAppearance();
            this.saveProgressBarLabel.TextAppearance.RightToLeft = Program.RightToLeft();

            if (this.currentMapText.TextAppearance == null)
                this.currentMapText.TextAppearance = new Prodige.Drawing.Styles.TextAppearance();
            this.currentMapText.TextAppearance.RightToLeft = Program.RightToLeft();

            if (this.remainingLabel.TextAppearance == null)
                this.remainingLabel.TextAppearance = new Prodige.Drawing.Styles.TextAppearance();
            this.remainingLabel.TextAppearance.RightToLeft = Program.RightToLeft();

			this.progress0.TextAppearance.FaceName = Program.FontName(Program.MLFonts.MLFONT_LIGHT);
			this.progress50.TextAppearance.FaceName = Program.FontName(Program.MLFonts.MLFONT_LIGHT);
			this.progress100.TextAppearance.FaceName = Program.FontName(Program.MLFonts.MLFONT_LIGHT);

			// multilanguage fonts
			Program.SetStyleFont(this.Styles["text_headline"],Program.MLFonts.MLFONT_BOLD);
			Program.SetStyleFont(this.Styles["text"],Program.MLFonts.MLFONT_LIGHT);
			Program.SetStyleFont(this.Styles["text_small"],Program.MLFonts.MLFONT_LIGHT);
			Program.SetStyleFont(this.Styles["mainHeader"],Program.MLFonts.MLFONT_BOLD);

            this.CloseButton.WindowOperation = WindowOperation.None;
		}
		public UIElements.CloseButton CloseButton { get { return this.msgBoxCaption1.CloseButton; } }

		/// <summary>
		/// The early return skips relayout when nothing changes. Background Top is 0, so its height
		/// becomes the cancel button's bottom plus 15 when the button is enabled, or ends at the
		/// button's top so the hidden button's area is cut off.
		/// </summary>
		public void EnableCancel(bool enable)
		{
			if (enable == this.cancelButton.Enabled)
				return;
			this.cancelButton.Enabled = enable;
			this.cancelButton.Visible = enable;
			if (enable) this.background.Bounds = new FRectangle(background.Left, background.Top, background.Width, this.cancelButton.Bottom + 15);
			else		this.background.Bounds = new FRectangle(background.Left, background.Top, background.Width, this.cancelButton.Top);
		}
	
		public void ShowTransferComponents(bool show)
		{
			this.saveProgressBar.Visible = show;
			this.saveProgressBarLabel.Visible = show;
		}
		public void SetDownloadLabelText(string text)
		{
			this.downloadProgressBarLabel.Text = text;
		}
		/// <summary>
		/// Finished forces both bars to 100, Deleting moves only the download bar, and other
		/// statuses leave the bars alone. The time label shows only while Downloading; a
		/// seconds_remaining of -1 shows the prefix followed by "...".
		/// </summary>
		public void SetProgress(double percent, double percent_transfer, long seconds_remaining, ProgressMessageBox.ProgressStatus status)
		{
			// remaining label visible when downloading
			this.remainingLabel.Visible = (status == ProgressMessageBox.ProgressStatus.Downloading);

			switch(status)
			{
				case ProgressMessageBox.ProgressStatus.Finished:
					downloadProgressBar.SetProgress(100);
					saveProgressBar.SetProgress(100);
					break;
				case ProgressMessageBox.ProgressStatus.Downloading:
				case ProgressMessageBox.ProgressStatus.Saving:
					downloadProgressBar.SetProgress(percent);
					saveProgressBar.SetProgress(percent_transfer);
					break;
				case ProgressMessageBox.ProgressStatus.Deleting:
					downloadProgressBar.SetProgress(percent);
					break;
			}

            if (this.remainingLabel.Visible)
                this.remainingLabel.Text = remainingDownloadTimeString + " " + (seconds_remaining != -1 ? AppHelpers.format_time_span(seconds_remaining) : "...");
		}

		/// <summary>
		/// A region_count of 0 drops the counter. With region "Andorra", index 1 and count 3,
		/// left-to-right gives action + " Andorra (1/3)" and right-to-left gives action + " (1/3)
		/// Andorra". Exceptions are logged, not rethrown.
		/// </summary>
		public void SetCurrentRegion(string action_name, string region_name, int region_index, int region_count)
		{
            try
            {
                string region_counter = "";
                if (region_count != 0)
                    region_counter = " (" + region_index + "/" + region_count + ")";

                if (this.currentMapText.TextAppearance.RightToLeft)
                {
                    // reverse order in right-to-left mode
                    currentMapText.Text = action_name + region_counter + " " + region_name;
                }
                else
                {
                    currentMapText.Text = action_name + " " + region_name + region_counter;
                }
            }
            catch (Exception e)
            {
                Program.Log_Exception(System.Reflection.MethodInfo.GetCurrentMethod(), e);
            }
		}

		/// <summary>
		/// Builds every element with fixed positions, adds them to Elements, and registers seven
		/// local styles. The text elements look these styles up by name. Child and self
		/// initialization are bracketed by BeginInit/EndInit.
		/// </summary>
		private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressMsgBox));
            Prodige.Drawing.Styles.TextAppearance progress0TextAppearance = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
            Prodige.Drawing.Styles.TextAppearance progress50TextAppearance = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
            Prodige.Drawing.Styles.TextAppearance progress100TextAppearance = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
            Prodige.Drawing.Styles.Stroke backgroundStroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(112, 113, 107));
            Prodige.Drawing.Styles.TextAppearance headlineTextAppearance = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.Black);
            Prodige.Drawing.Styles.TextAppearance textTextAppearance = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.Black);
            Prodige.Drawing.Styles.Stroke progressBarBgStroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(0, 69, 106));
            Prodige.Drawing.Styles.Stroke progressBarStroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(179, 0, 124));
            Prodige.Drawing.Styles.LinearGradientFill progressBarFill = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.Linear);
            Prodige.Drawing.Styles.TextAppearance smallTextAppearance = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.Black);
            Prodige.Drawing.Styles.LinearGradientFill mainHeaderFill = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.Linear);
            Prodige.Drawing.Styles.TextAppearance mainHeaderTextAppearance = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
            this.background = new Prodige.Drawing.Rectangle();
            this.progress0 = new Prodige.Drawing.Rectangle();
            this.progress50 = new Prodige.Drawing.Rectangle();
            this.progress100 = new Prodige.Drawing.Rectangle();
            this.remainingLabel = new Prodige.Drawing.Rectangle();
            this.currentMapText = new Prodige.Drawing.Rectangle();
            this.downloadProgressBarLabel = new Prodige.Drawing.Rectangle();
            this.saveProgressBarLabel = new Prodige.Drawing.Rectangle();
            this.downloadProgressBar = new MapLoader20.UIElements.ProgressBar();
            this.cancelButton = new MapLoader20.UIElements.MsgBoxButton();
            this.saveProgressBar = new MapLoader20.UIElements.ProgressBar();
            this.msgBoxCaption1 = new MsgBoxCaption();
            ((System.ComponentModel.ISupportInitialize)(this.downloadProgressBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cancelButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.saveProgressBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.msgBoxCaption1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // background
            // 
            this.background.CornerRadii = new Prodige.Drawing.Radii(20F, 20F);
            this.background.Location = new Prodige.Drawing.Vector(0F, 0F);
            this.background.Size = new Prodige.Drawing.FSize(364F, 245F);
            this.background.Style = "background";
            // 
            // progress0
            // 
            this.progress0.DrawAction = Prodige.Drawing.ShapeDrawAction.FillAndDraw;
            this.progress0.Fill = new Prodige.Drawing.Styles.SolidFill(0F);
            this.progress0.Location = new Prodige.Drawing.Vector(45F, 100F);
            this.progress0.Size = new Prodige.Drawing.FSize(36F, 18F);
            this.progress0.Text = "0%";
            progress0TextAppearance.FaceName = "Tahoma";
            progress0TextAppearance.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            progress0TextAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            progress0TextAppearance.Size = 9F;
            this.progress0.TextAppearance = progress0TextAppearance;
            // 
            // progress50
            // 
            this.progress50.DrawAction = Prodige.Drawing.ShapeDrawAction.FillAndDraw;
            this.progress50.Fill = new Prodige.Drawing.Styles.SolidFill(0F);
            this.progress50.Location = new Prodige.Drawing.Vector(185F, 100F);
            this.progress50.Size = new Prodige.Drawing.FSize(36F, 18F);
            this.progress50.Text = "50%";
            progress50TextAppearance.FaceName = "Tahoma";
            progress50TextAppearance.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            progress50TextAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            progress50TextAppearance.Size = 9F;
            this.progress50.TextAppearance = progress50TextAppearance;
            // 
            // progress100
            // 
            this.progress100.DrawAction = Prodige.Drawing.ShapeDrawAction.FillAndDraw;
            this.progress100.Fill = new Prodige.Drawing.Styles.SolidFill(0F);
            this.progress100.Location = new Prodige.Drawing.Vector(312F, 100F);
            this.progress100.Size = new Prodige.Drawing.FSize(49F, 18F);
            this.progress100.Text = "100%";
            progress100TextAppearance.FaceName = "Tahoma";
            progress100TextAppearance.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            progress100TextAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            progress100TextAppearance.Size = 9F;
            this.progress100.TextAppearance = progress100TextAppearance;
            // 
            // remainingLabel
            // 
            this.remainingLabel.DrawAction = Prodige.Drawing.ShapeDrawAction.FillAndDraw;
            this.remainingLabel.Fill = new Prodige.Drawing.Styles.SolidFill(0F);
            this.remainingLabel.Location = new Prodige.Drawing.Vector(37F, 165F);
            this.remainingLabel.Size = new Prodige.Drawing.FSize(321F, 18F);
            this.remainingLabel.Style = "text_small";
            this.remainingLabel.Text = "Remaining download time: 4:32";
            // 
            // currentMapText
            // 
            this.currentMapText.DrawAction = Prodige.Drawing.ShapeDrawAction.FillAndDraw;
            this.currentMapText.Fill = new Prodige.Drawing.Styles.SolidFill(0F);
            this.currentMapText.Location = new Prodige.Drawing.Vector(37F, 142F);
            this.currentMapText.Size = new Prodige.Drawing.FSize(321F, 18F);
            this.currentMapText.Style = "text_small";
            this.currentMapText.Text = "Current map: Andorra (1/3)";
            // 
            // downloadProgressBarLabel
            // 
            this.downloadProgressBarLabel.DrawAction = Prodige.Drawing.ShapeDrawAction.FillAndDraw;
            this.downloadProgressBarLabel.Fill = new Prodige.Drawing.Styles.SolidFill(0F);
            this.downloadProgressBarLabel.Location = new Prodige.Drawing.Vector(37F, 60F);
            this.downloadProgressBarLabel.Size = new Prodige.Drawing.FSize(290F, 18F);
            this.downloadProgressBarLabel.Style = "text_small";
            this.downloadProgressBarLabel.Text = "Download";
            // 
            // saveProgressBarLabel
            // 
            this.saveProgressBarLabel.DrawAction = Prodige.Drawing.ShapeDrawAction.FillAndDraw;
            this.saveProgressBarLabel.Fill = new Prodige.Drawing.Styles.SolidFill(0F);
            this.saveProgressBarLabel.Location = new Prodige.Drawing.Vector(37F, 101F);
            this.saveProgressBarLabel.Size = new Prodige.Drawing.FSize(290F, 18F);
            this.saveProgressBarLabel.Style = "text_small";
            this.saveProgressBarLabel.Text = "Save to storage medium";
            // 
            // downloadProgressBar
            // 
            this.downloadProgressBar.Location = new Prodige.Drawing.Vector(34.45F, 77F);
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new Prodige.Drawing.Vector(163F, 195F);
            // 
            // saveProgressBar
            // 
            this.saveProgressBar.Location = new Prodige.Drawing.Vector(34.45F, 118F);
            // 
            // msgBoxCaption1
            // 
            this.msgBoxCaption1.Caption = "Nokia Map Loader";
            // 
            // ProgressMsgBox
            // 
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.background,
            this.downloadProgressBar,
            this.remainingLabel,
            this.cancelButton,
            this.currentMapText,
            this.saveProgressBar,
            this.downloadProgressBarLabel,
            this.saveProgressBarLabel,
            this.msgBoxCaption1});
            this.ImageDataObjects.Add(new Prodige.Drawing.ImageData("NokiaIcon", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects")))));
            #pragma warning disable 618
            backgroundStroke.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
            #pragma warning restore 618
            backgroundStroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            backgroundStroke.Width = 1F;
            headlineTextAppearance.FaceName = "Nokia Standard Multiscript";
            headlineTextAppearance.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            headlineTextAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            headlineTextAppearance.Size = 14F;
            textTextAppearance.FaceName = "Nokia Standard Light";
            textTextAppearance.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            textTextAppearance.LeftPadding = 0F;
            textTextAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textTextAppearance.Size = 11F;
            progressBarBgStroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            progressBarBgStroke.Width = 1F;
            progressBarStroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            progressBarStroke.Width = 1F;
            progressBarFill.Angle = 90F;
            progressBarFill.BlendFocus = 0.36F;
            progressBarFill.BlendFocusScale = 1F;
            progressBarFill.EndColor = System.Drawing.Color.FromArgb(229, 157, 191);
            progressBarFill.StartColor = System.Drawing.Color.FromArgb(179, 0, 124);
            smallTextAppearance.FaceName = "Nokia Standard Light";
            smallTextAppearance.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            smallTextAppearance.LeftPadding = 0F;
            smallTextAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            smallTextAppearance.Size = 9F;
            mainHeaderFill.EndColor = System.Drawing.Color.FromArgb(90, 90, 80);
            mainHeaderFill.StartColor = System.Drawing.Color.FromArgb(60, 59, 54);
            mainHeaderTextAppearance.FaceName = "Nokia Standard Multiscript";
            mainHeaderTextAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            mainHeaderTextAppearance.Size = 15F;
            mainHeaderTextAppearance.SizeUnit = System.Drawing.GraphicsUnit.Pixel;
            this.Styles.Add(new Prodige.Drawing.Styles.Style("background", backgroundStroke, new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(201, 201, 201)), null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("text_headline", null, null, headlineTextAppearance, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("text", null, null, textTextAppearance, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("progressBarBg", progressBarBgStroke, new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(94, 141, 167)), null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("progressBar", progressBarStroke, progressBarFill, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("text_small", null, null, smallTextAppearance, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("mainHeader", null, mainHeaderFill, mainHeaderTextAppearance, null));
            ((System.ComponentModel.ISupportInitialize)(this.downloadProgressBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cancelButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.saveProgressBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.msgBoxCaption1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}
	}
}
