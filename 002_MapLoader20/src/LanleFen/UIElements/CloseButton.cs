/*
 * A drawn close button made of a red system button with a bold, outlined "x" on top. Clicking the
 * red button closes the form that owns its canvas, and WindowOperation is also set to Close.
 */
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using System.Resources;
using System.Drawing;

namespace LanleFen.UIElements
{
	/// <summary>
	/// Button that closes the form hosting it.
	/// </summary>
	public class CloseButton : Picture
	{
		private PointText pointText1;
		private SystemButtonRed systemButtonRed;

		public CloseButton() {
			InitializeComponent();
		}

		#region Component Designer generated code
		private void InitializeComponent() {
			Prodige.Drawing.Styles.TextAppearance textAppearance1=new TextAppearance(Color.FromArgb(223, 214, 217));
			Prodige.Drawing.Styles.Stroke stroke1=new Stroke(Color.FromArgb(37, 38, 33));
			this.pointText1 = new PointText();
			this.systemButtonRed = new LanleFen.UIElements.SystemButtonRed();
			((System.ComponentModel.ISupportInitialize)(this.systemButtonRed)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// pointText1
			// 
			this.pointText1.Enabled = false;
			this.pointText1.Location = new Vector(9.12595f, 9.34585f);
			this.pointText1.Style = "text";
			this.pointText1.Text = "x";
			// 
			// systemButtonRed
			// 
			this.systemButtonRed.Click += new InputEventHandler(this.systemButton_Click);
			// 
			// CloseButton
			// 
			this.Elements.AddRange(new Prodige.Drawing.Element[] {
																	this.systemButtonRed,
																	this.pointText1,
								  });

			textAppearance1.FaceName="Tahoma";
			textAppearance1.FontStyle=System.Drawing.FontStyle.Bold;
			textAppearance1.Size=16f;
			textAppearance1.SizeUnit=GraphicsUnit.Pixel;
			stroke1.Width=1f;
			textAppearance1.Stroke=stroke1;
			textAppearance1.StrokeVisible=true;
			this.Styles.Add(new Prodige.Drawing.Styles.Style("text", null, null, textAppearance1, null));

			this.WindowOperation=WindowOperation.Close;

			((System.ComponentModel.ISupportInitialize)(this.systemButtonRed)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}
		#endregion

		private void systemButton_Click(object sender, InputEventArgs e) {
			// When the picture is not on a canvas, GetCanvas gives null and the click does
			// nothing.
			Canvas canvas=GetCanvas();
			if (canvas != null)
				canvas.ParentForm.Close();
		}
	}
}
