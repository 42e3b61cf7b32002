/*
 * Shows two label/value rows of text: the upper row gives the total size selected for download,
 * and the lower row the free space left once that download is subtracted from what is available.
 * Four text elements hold these rows. The private setters route each label or value to the left or
 * right element according to the reading direction, so the rest of the class never picks an
 * element itself. UpdateStatus fills in the values, and bounds handling is delegated to a
 * LayoutBuilder.
 */
using System.Collections.Generic;
using System.Text;
using Prodige.Drawing;
using DR = Prodige.Drawing;
using Prodige.Drawing.Styles;

namespace LanleFen.UIElements
{
	public class MMCStatus : Picture
    {
        private PointText status_l;
        private PointText status_r;
        private LayoutBuilder _layoutBuilder;

        private PointText selected_l;
        private PointText selected_r;

        private string _MBString;
        private string _memCardStatusLabelString;

        /// <summary>
        /// In right-to-left mode the label goes to the right-hand element and the value to the
        /// left-hand one, mirroring the row; the other three setters follow the same swap.
        /// </summary>
        private string selected_label
        {
            set
            {
                if (Program.RightToLeft())
                {
                    selected_r.Text = value;

                }
                else
                {
                    selected_l.Text = value;

                }


            }


        }

        private string selected_value
        {
            set
            {
                if (Program.RightToLeft())
                {
                    selected_l.Text = value;

                }
                else
                {
                    selected_r.Text = value;

                }
            }

        }

        private string status_label
        {
            set
            {
                if (Program.RightToLeft())
                {
                    status_r.Text = value;
                }
                else
                {
                    status_l.Text = value;
                }

            }
        }

        private string status_value
        {
            set
            {
                if (Program.RightToLeft())
                {
                    status_l.Text = value;
                }
                else
                {
                    status_r.Text = value;
                }
            }

        }

        /// <summary>
        /// Copies the reading direction into the element's appearance. Only in right-to-left mode
        /// does it also mirror the alignment: Far becomes Near and any other alignment becomes Far,
        /// so the right-hand value, designed as Far, ends up Near.
        /// </summary>
        private void DetermineRightToLeft( ref PointText pt)
        {
            pt.TextAppearance.RightToLeft = Program.RightToLeft();
            if (Program.RightToLeft ())
            {
                if (pt.TextAppearance.HorizontalAlignment == System.Drawing.StringAlignment.Far)
                {
                    pt.TextAppearance.HorizontalAlignment = System.Drawing.StringAlignment.Near;
                }
                else
                {
                    pt.TextAppearance.HorizontalAlignment = System.Drawing.StringAlignment.Far;
                }
                    
            }
        }


		public MMCStatus()
			: base()
		{

            // Must run first: it creates the four text elements that every later line
            // dereferences.
            InitializeComponent();
            this.status_l.Tag = new LayoutAnchor(true, true, false, true);
            this.status_r.Tag = new LayoutAnchor(false, true, true, true);

            this.selected_l.Tag = new LayoutAnchor(true, true, false, true);
            this.selected_r.Tag = new LayoutAnchor(false, true, true, true);
            


            // Alignments are mirrored only here, so a later change of reading direction leaves
            // them as they are, while the setters still read Program.RightToLeft on each call.
            DetermineRightToLeft(ref this.status_l);
            DetermineRightToLeft(ref this.status_r);

            DetermineRightToLeft(ref this.selected_l);
            DetermineRightToLeft(ref this.selected_r);

            _layoutBuilder = new LayoutBuilder(this);

            // Cached so UpdateStatus can restore this label after the no-card message has replaced
            // it.
            _memCardStatusLabelString = Program.GetString("MEMCARDSTATUS");
            this.status_label = _memCardStatusLabelString;
            
            this.selected_label = Program.GetString("DOWNLOADSIZELBL");


		    _MBString = Program.GetString("MB");

            this.status_l.TextAppearance.FaceName = Program.FontName(Program.MLFonts.MLFont_Bold);
            this.status_r.TextAppearance.FaceName = Program.FontName(Program.MLFonts.MLFont_Bold);

            this.selected_l.TextAppearance.FaceName = Program.FontName(Program.MLFonts.MLFont_Bold);
            this.selected_r.TextAppearance.FaceName = Program.FontName(Program.MLFonts.MLFont_Bold);
		}




        /// <summary>
        /// Free space is available minus download. For example, 5,000,000,000 available and
        /// 1,200,000,000 selected gives 3,800,000,000, which is passed to format_byte_size. A
        /// download larger than the available space yields a negative number, which is passed on
        /// unchanged. The selected value is updated in both branches.
        /// </summary>
        public void UpdateStatus(long totalDownloadBytes, long totalAvailableBytes)
        {

            // When the sentinel is seen, the status label is swapped for a message and the value
            // is blanked instead of computing a size.
            if (totalAvailableBytes == MLAPI.EMMCNOTPRESENT)
            {

                status_label = Program.GetString("ENOMMC");
                status_value = "";

            }
            else
            {
                long statusFreeBytes = totalAvailableBytes - totalDownloadBytes;
                this.status_label = _memCardStatusLabelString;
                this.status_value = AppHelpers.format_byte_size(statusFreeBytes)
                + " " + _MBString;
            }

            this.selected_value = AppHelpers.format_byte_size(totalDownloadBytes)
            + " " + _MBString;
        }

        private void InitializeComponent()
        {
            Prodige.Drawing.Styles.TextAppearance textAppearance1 = new Prodige.Drawing.Styles.TextAppearance();
            Prodige.Drawing.Styles.TextAppearance textAppearance2 = new Prodige.Drawing.Styles.TextAppearance();
            Prodige.Drawing.Styles.TextAppearance textAppearance3 = new Prodige.Drawing.Styles.TextAppearance();
            Prodige.Drawing.Styles.TextAppearance textAppearance4 = new Prodige.Drawing.Styles.TextAppearance();
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill1 = new Prodige.Drawing.Styles.LinearGradientFill();
            Prodige.Drawing.Styles.TextAppearance textAppearance5 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill2 = new Prodige.Drawing.Styles.LinearGradientFill();

            this.status_l = new Prodige.Drawing.PointText();
            this.status_r = new Prodige.Drawing.PointText();

            this.selected_l = new Prodige.Drawing.PointText();
            this.selected_r = new Prodige.Drawing.PointText();
            
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // status_l
            // 
            this.status_l.Location = new Prodige.Drawing.Vector(2F, 32F);
            this.status_l.Style = "text";
            this.status_l.Text = "Space left on device:";
            textAppearance1.FillVisible = true;
            this.status_l.TextAppearance = textAppearance1;
            // 
            // status_r
            // 
            this.status_r.Location = new global::Prodige.Drawing.Vector(218F, 32F);
            this.status_r.Style = "text";
            this.status_r.Text = "%d MB";
            textAppearance2.FaceName = "Nokia Standard Multiscript";
            textAppearance2.HorizontalAlignment = System.Drawing.StringAlignment.Far;
            this.status_r.TextAppearance = textAppearance2;
            // 
            // selected_l
            // 
            this.selected_l.Location = new Prodige.Drawing.Vector(2F, 11F);
            this.selected_l.Style = "text";
            this.selected_l.Text = "Total selected:";
            textAppearance3.FillVisible = true;
            this.selected_l.TextAppearance = textAppearance3;
            // 
            // selected_r
            // 
            this.selected_r.Location = new Prodige.Drawing.Vector(218F, 11F);
            this.selected_r.Style = "text";
            this.selected_r.Text = "%d MB";
            textAppearance4.FaceName = "Nokia Standard Multiscript";
            textAppearance4.HorizontalAlignment = System.Drawing.StringAlignment.Far;
            this.selected_r.TextAppearance = textAppearance4;
            // 
            // MMCStatus
            // 
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.status_l,
			this.status_r,
            this.selected_l,
			this.selected_r,});
            linearGradientFill1.Angle = 90F;
            linearGradientFill1.EndColor =  System.Drawing.Color.FromArgb(((int)(((byte)(94)))), ((int)(((byte)(141)))), ((int)(((byte)(167)))));
            linearGradientFill1.StartColor =  System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(69)))), ((int)(((byte)(106)))));
            textAppearance5.FaceName = "Nokia Standard Multiscript";
            textAppearance5.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            textAppearance5.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textAppearance5.Size = 9F;
            textAppearance5.VerticalAlignment = System.Drawing.StringAlignment.Near;
            linearGradientFill2.Angle = 90F;
            linearGradientFill2.EndColor =  System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(155)))), ((int)(((byte)(147)))));
            linearGradientFill2.StartColor =  System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(55)))), ((int)(((byte)(40)))));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("background", new Prodige.Drawing.Styles.Stroke( System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(130)))), ((int)(((byte)(130)))))), linearGradientFill1, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("text", null, null, textAppearance5, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("background_error", null, linearGradientFill2, null, null));
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        protected override bool SetBoundsCore(Prodige.Drawing.FRectangle newBounds, Prodige.Drawing.BoundsChanges changes)
        {
            // All bounds changes go through the layout builder, which received this picture in the
            // constructor.
            return _layoutBuilder.SetBoundsCore(newBounds, changes);
        }

        protected override Prodige.Drawing.FRectangle GetBoundsCore()
        {
            // Until the layout builder holds bounds of its own, the base picture's bounds are
            // reported.
            if (this._layoutBuilder.Bounds.IsEmpty == true)
            {
                return base.GetBoundsCore();
            }

            return this._layoutBuilder.Bounds;
        }
	}


}
