/*
 * Draws a panel with two label/value rows: the total size of the selected downloads and the space
 * left after them. The constructor builds the four text elements, anchors them, mirrors their
 * alignment for right-to-left languages and loads localized strings. The private setters send each
 * label or value to the left or right element, depending on text direction. UpdateStatus takes
 * byte totals, refreshes both values and switches to an error style when space runs out; bounds
 * are handled by a LayoutBuilder.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Xml.Serialization;
using Prodige.Drawing;
using Prodige.Drawing.Styles;

namespace MapLoader20.UIElements
{
	public class StatusPanel : Prodige.Drawing.Picture
	{
		// Components
		private Prodige.Drawing.PointText status_l;
		private Prodige.Drawing.PointText status_r;
		private Prodige.Drawing.PointText selected_l;
		private Prodige.Drawing.PointText selected_r;

		private LayoutBuilder _layoutBuilder;

		private string _memCardStatusLabelString;

		// Constructor
		public StatusPanel()
		{
			InitializeComponent();

			selected_l.Tag = new LayoutAnchor(true, true, false, false);
			selected_r.Tag = new LayoutAnchor(false, true, true, false);
			status_l.Tag = new LayoutAnchor(true, true, false, false);
			status_r.Tag = new LayoutAnchor(false, true, true, false);

			// Runs after InitializeComponent so it mirrors the alignments the designer set, not
			// defaults.
			DetermineRightToLeft(ref status_l);
			DetermineRightToLeft(ref status_r);
			DetermineRightToLeft(ref selected_l);
			DetermineRightToLeft(ref selected_r);

			_layoutBuilder = new LayoutBuilder(this);

			_memCardStatusLabelString = Program.GetString("MEMCARDSTATUS");
			this.status_l.Text = this._memCardStatusLabelString;
			this.selected_label = Program.GetString("DOWNLOADSIZELBL");

			this.status_l.TextAppearance.FaceName = Program.FontName(Program.MLFonts.MLFONT_BOLD);
			this.status_r.TextAppearance.FaceName = Program.FontName(Program.MLFonts.MLFONT_BOLD);
			this.selected_l.TextAppearance.FaceName = Program.FontName(Program.MLFonts.MLFONT_BOLD);
			this.selected_r.TextAppearance.FaceName = Program.FontName(Program.MLFonts.MLFONT_BOLD);
		}

		#region Utilities

		/// <summary>
		/// In right-to-left mode the label goes to the right element and the value to the left, so
		/// the row reads mirrored; these setters are write-only.
		/// </summary>
		private string selected_label
		{
			set 
			{
				if (Program.RightToLeft())
					selected_r.Text = value;
				else
					selected_l.Text = value;
			}
		}

		private string selected_value
		{
			set 
			{
				if (Program.RightToLeft())
					selected_l.Text = value;
				else
					selected_r.Text = value;
			}
		}

		private string status_label
		{
			set 
			{
				if (Program.RightToLeft())
					status_r.Text = value;
				else
					status_l.Text = value;
			}
		}

		private string status_value
		{
			set 
			{
				if (Program.RightToLeft())
					status_l.Text = value;
				else
					status_r.Text = value;
			}
		}

		/// <summary>
		/// Far becomes Near and any other alignment becomes Far, so selected_r's designer Far turns
		/// Near while selected_l's Near turns Far.
		/// </summary>
		private void DetermineRightToLeft(ref PointText pt)
		{
			pt.TextAppearance.RightToLeft = Program.RightToLeft();

			if (Program.RightToLeft())
			{
				if (pt.TextAppearance.HorizontalAlignment == StringAlignment.Far)
					pt.TextAppearance.HorizontalAlignment = StringAlignment.Near;
				else
					pt.TextAppearance.HorizontalAlignment = StringAlignment.Far;
			}
		}
		#endregion

		#region Externally Available Services
		public void UpdateStatus(long totalDownloadBytes, long totalAvailableBytes)
		{
			// Reset in case errors have already occurred
			this.status_l.Style = "main_background";
			this.status_r.Style = "main_background";

			// An available total of -1 shows the ENOMMC text with an empty value instead of a
			// size.
			if (totalAvailableBytes == -1)
			{
				this.status_label = Program.GetString("ENOMMC");
				this.status_value = "";
			}
			else
			{
				// Total - Downloads
				long freeSpace = totalAvailableBytes - totalDownloadBytes;

				// Use the cached label string
				this.status_label = this._memCardStatusLabelString;

				this.status_value = AppHelpers.format_byte_size(freeSpace);

				// Switch font properties if out of space
				if (freeSpace < 0)
				{
					this.status_l.Style = "background_error";
					this.status_r.Style = "background_error";
				}
			}
			// Set on every call, including the -1 case, so the selected total always reflects the
			// latest argument.
			this.selected_value = AppHelpers.format_byte_size(totalDownloadBytes);
		}

		#endregion

		#region ILayoutHost Members

		/// <summary>
		/// All bound changes go through the LayoutBuilder built from this panel.
		/// </summary>
		protected override bool SetBoundsCore(FRectangle newBounds, BoundsChanges changes)
		{
			return _layoutBuilder.SetBoundsCore( newBounds, changes );
		}

		protected override FRectangle GetBoundsCore()
		{
			// Until the LayoutBuilder holds non-empty bounds, the base class bounds are reported.
			if (_layoutBuilder.Bounds.IsEmpty)
			{
				return base.GetBoundsCore();
			}
			else
				return _layoutBuilder.Bounds;
		}
		#endregion

		#region Component Designer generated code
		//Required method for Designer support - do not modify
		//the contents of this method with the code editor.
		private void InitializeComponent()
		{
			Prodige.Drawing.Styles.TextAppearance textAppearance3 = new Prodige.Drawing.Styles.TextAppearance();
			Prodige.Drawing.Styles.TextAppearance textAppearance4 = new Prodige.Drawing.Styles.TextAppearance();
			Prodige.Drawing.Styles.TextAppearance textAppearance5 = new Prodige.Drawing.Styles.TextAppearance();
			Prodige.Drawing.Styles.TextAppearance textAppearance6 = new Prodige.Drawing.Styles.TextAppearance();
			this.status_l = new Prodige.Drawing.PointText();
			this.status_r = new Prodige.Drawing.PointText();
			this.selected_l = new Prodige.Drawing.PointText();
			this.selected_r = new Prodige.Drawing.PointText();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// status_l
			// 
			this.status_l.Location = new Prodige.Drawing.Vector(2, 32);
			this.status_l.Style = "main_background";
			this.status_l.Text = "Space left on device:";
			textAppearance3.FillVisible = true;
			textAppearance3.HorizontalAlignment = StringAlignment.Near;
			textAppearance3.Size = 9F;
			textAppearance3.VerticalAlignment = StringAlignment.Near;
			this.status_l.TextAppearance = textAppearance3;
			// 
			// status_r
			// 
			this.status_r.Location = new Prodige.Drawing.Vector(220, 32);
			this.status_r.Style = "main_background";
			this.status_r.Text = "%d MB";
			textAppearance4.HorizontalAlignment = StringAlignment.Far;
			textAppearance4.Size = 9F;
			textAppearance4.VerticalAlignment = StringAlignment.Near;
			this.status_r.TextAppearance = textAppearance4;
			// 
			// selected_l
			// 
			this.selected_l.Location = new Prodige.Drawing.Vector(2, 11);
			this.selected_l.Style = "main_background";
			this.selected_l.Text = "Total selected:";
			textAppearance5.FaceName = "Nokia Standard Multiscript";
			textAppearance5.FillVisible = true;
			textAppearance5.HorizontalAlignment = StringAlignment.Near;
			textAppearance5.Size = 9F;
			textAppearance5.VerticalAlignment = StringAlignment.Near;
			this.selected_l.TextAppearance = textAppearance5;
			// 
			// selected_r
			// 
			this.selected_r.Location = new Prodige.Drawing.Vector(220, 11);
			this.selected_r.Style = "main_background";
			this.selected_r.Text = "%d MB";
			textAppearance6.HorizontalAlignment = StringAlignment.Far;
			textAppearance6.Size = 9F;
			textAppearance6.VerticalAlignment = StringAlignment.Near;
			this.selected_r.TextAppearance = textAppearance6;
			// 
			// this
			// 
			this.Elements.AddRange(new Prodige.Drawing.Element[] {
				this.status_l,
				this.status_r,
				this.selected_l,
				this.selected_r});
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill1 = new Prodige.Drawing.Styles.LinearGradientFill();
			linearGradientFill1.Angle = 90F;
			linearGradientFill1.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(94)), ((System.Byte)(141)), ((System.Byte)(167)));
			linearGradientFill1.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(69)), ((System.Byte)(106)));
			Prodige.Drawing.Styles.TextAppearance textAppearance1 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
			textAppearance1.FaceName = "Nokia Standard Multiscript";
			textAppearance1.HorizontalAlignment = StringAlignment.Near;
			textAppearance1.RenderingHint = TextRenderingHint.AntiAlias;
			textAppearance1.Size = 9F;
			textAppearance1.VerticalAlignment = StringAlignment.Near;
			this.Styles.Add(new Prodige.Drawing.Styles.Style("background", new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(130)), ((System.Byte)(130)), ((System.Byte)(130)))), linearGradientFill1, null, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("text", null, null, textAppearance1, null));
			Prodige.Drawing.Styles.TextAppearance textAppearance2 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.Red);
			textAppearance2.FontStyle = System.Drawing.FontStyle.Bold;
			this.Styles.Add(new Prodige.Drawing.Styles.Style("background_error", null, null, textAppearance2, null, "main_background", Prodige.Drawing.Styles.StylePrecedence.Style));
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}
		#endregion
	}
}
