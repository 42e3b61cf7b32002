/*
 * Shows a red system button with a bold "x" drawn over it, and closes the hosting form when that
 * button is clicked.
 */
using System;
using Prodige.Drawing;
using System.Drawing;
using Prodige.Drawing.Styles;

namespace MapLoader20.UIElements
{
	public class CloseButton : Picture
	{
		public CloseButton()
		{
			InitializeComponent();
		}

		#region Designer-generated code
		private Prodige.Drawing.PointText pointText1;
		private SystemButtonRed systemButtonRed;

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() 
		{
			Prodige.Drawing.Styles.TextAppearance textAppearance1 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.FromArgb(((System.Byte)(223)), ((System.Byte)(214)), ((System.Byte)(217))));
			this.pointText1 = new Prodige.Drawing.PointText();
			this.systemButtonRed = new MapLoader20.UIElements.SystemButtonRed();
			((System.ComponentModel.ISupportInitialize)(this.systemButtonRed)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// pointText1
			// 
			this.pointText1.Enabled = false;
			this.pointText1.Location = new Prodige.Drawing.Vector(9.125954F, 9.345852F);
			this.pointText1.Style = "text";
			this.pointText1.Text = "x";
			// 
			// systemButtonRed
			// 
			this.systemButtonRed.Click += new Prodige.Drawing.InputEventHandler(this.systemButton_Click);
			// 
			// CloseButton
			// 
			this.Elements.AddRange(new Prodige.Drawing.Element[] {
																										 this.systemButtonRed,
																										 this.pointText1});
			Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(37)), ((System.Byte)(38)), ((System.Byte)(33))));
			textAppearance1.FaceName = "Tahoma";
			textAppearance1.FontStyle = System.Drawing.FontStyle.Bold;
			textAppearance1.Size = 16F;
			textAppearance1.SizeUnit = System.Drawing.GraphicsUnit.Pixel;
			stroke1.Width = 1F;
			textAppearance1.Stroke = stroke1;
			textAppearance1.StrokeVisible = true;
			this.Styles.Add(new Prodige.Drawing.Styles.Style("text", null, null, textAppearance1, null));
			this.WindowOperation = Prodige.Drawing.WindowOperation.Close;
			((System.ComponentModel.ISupportInitialize)(this.systemButtonRed)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}
		#endregion
		private void systemButton_Click(object sender, Prodige.Drawing.InputEventArgs e)
		{
			// If the picture is not on a canvas, GetCanvas returns null here and the click does
			// nothing.
			Canvas canvas = this.GetCanvas();
			if (canvas != null)
			{
				canvas.ParentForm.Close();
			}
		}
		#endregion
	}
}
