/*
 * Draws a bar whose inner fill rectangle grows across an outer background rectangle, with a text
 * element showing either a percentage or a transfer message. SetProgress drives both the fill
 * width and the text.
 */
using System.Collections.Generic;
using System.Text;
using Prodige.Drawing.Styles;

namespace LanleFen.UIElements
{
	public class ProgressBar : Prodige.Drawing.Picture
	{
        private Prodige.Drawing.Rectangle rectangle1;
        private Prodige.Drawing.Rectangle rectangle2;

        private Prodige.Drawing.PointText percentageText;

        private float _percent;

		public ProgressBar()
			: base()
		{
            InitializeComponent();
            // Replaces the designer's placeholder fill width with an empty bar and the text "0.0
            // %".
            SetProgress(0.0);

            this.percentageText.TextAppearance.FaceName = Program.FontName(Program.MLFonts.MLFont_Light);
		}

        public void SetTransferringText(bool on)
        {
            // The fill is emptied whichever way the flag goes, so the message never sits over a
            // partial bar.
            this.rectangle2.Width = 0.0f;

            if (on == false)
            {
                this.percentageText.Text = "";
            }
            else
            {
                this.percentageText.Text = Program.GetString("TRANSFERRING");
            }

            
        }

        /// <summary>
        /// Takes a fraction, not a percentage. It is clamped to 0..1, and the fill then spans the
        /// background width minus the inset on both sides: 0.5 gives (300 - 1 * 2) * 0.5 = 149, and
        /// the text is built from 50 with one decimal.
        /// </summary>
        public void SetProgress(double percent)
        {
            _percent = (float)percent;

            if (_percent > 1.0f)
            {
                _percent = 1.0f;
            }
            else if (_percent < 0.0f)
            {
                _percent = 0.0f;
            }

            

            this.rectangle2.Width = (this.rectangle1.Width - (this.rectangle2.Left * 2.0f)) * _percent;
            this.percentageText.Text = AppHelpers.format_double(_percent * 100.0f, '.', 1) + " %";
                
        }

        private void InitializeComponent()
        {

            Prodige.Drawing.Styles.TextAppearance textAppearance1 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.Black);
            
            Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke( System.Drawing.Color.FromArgb(((int)(((byte)(119)))), ((int)(((byte)(119)))), ((int)(((byte)(119))))));

            Prodige.Drawing.Styles.Stroke stroke2 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(1)))), ((int)(((byte)(223)))), ((int)(((byte)(244))))));
            
            this.rectangle1 = new Prodige.Drawing.Rectangle();
            this.rectangle2 = new Prodige.Drawing.Rectangle();
            this.percentageText = new Prodige.Drawing.PointText();

            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // rectangle1
            // 
            this.rectangle1.CornerRadii = new Prodige.Drawing.Radii(2.5F, 2.5F);
            this.rectangle1.Location = new Prodige.Drawing.Vector(0F, 0F);
            this.rectangle1.Size = new Prodige.Drawing.FSize(300F, 12F);
            this.rectangle1.Style = "progressBarBg";
            // 
            // rectangle2
            // 
            this.rectangle2.CornerRadii = new Prodige.Drawing.Radii(1.5F, 1.5F);
            this.rectangle2.Location = new Prodige.Drawing.Vector(1F, 1F);
            this.rectangle2.Size = new Prodige.Drawing.FSize(130.75F, 10F);
            this.rectangle2.Style = "progressBar";
            // 
            // percentageText
            // 
            this.percentageText.Location = new Prodige.Drawing.Vector(150F, 7F);
            this.percentageText.Text = "0.0 %";
            textAppearance1.FaceName = "Nokia Standard Light";
            textAppearance1.FillVisible = true;
            textAppearance1.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textAppearance1.Size = 9F;
            this.percentageText.TextAppearance = textAppearance1;

            // 
            // ProgressBar
            // 
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.rectangle1,
            this.rectangle2,
            this.percentageText});


            stroke1.DashStyle =  System.Drawing.Drawing2D.DashStyle.Solid;
            stroke1.Width = 1F;
            stroke2.DashStyle =  System.Drawing.Drawing2D.DashStyle.Solid;
            stroke2.Width = 1F;
            this.Styles.Add(new Prodige.Drawing.Styles.Style("progressBarBg", stroke1,  new Prodige.Drawing.Styles.SolidFill( System.Drawing.Color.FromArgb(((int)(((byte)(141)))), ((int)(((byte)(141)))), ((int)(((byte)(141)))))), null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("progressBar", stroke2,  new Prodige.Drawing.Styles.SolidFill( System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(181)))), ((int)(((byte)(226)))))), null, null));

            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }


	}
}
