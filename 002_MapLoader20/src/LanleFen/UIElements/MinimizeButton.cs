/*
 * Draws a small rounded bar icon over a system button and minimizes the parent form of its canvas
 * when that button is clicked.
 */
using System.Drawing;
using Prodige.Drawing;
using Prodige.Drawing.Styles;

namespace LanleFen.UIElements
{
	public class MinimizeButton : Picture
	{
		private Prodige.Drawing.Rectangle rectangle1;
		SystemButton systemButton;

		public MinimizeButton()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(37, 38, 33));
			
			this.rectangle1 = new Prodige.Drawing.Rectangle();
			
			
			this.systemButton = new SystemButton();
			
			
			((System.ComponentModel.ISupportInitialize)(this.systemButton)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// rectangle1
			// 

			
			
			this.rectangle1.CornerRadii = new Radii(0.5f, 0.5f);
			this.rectangle1.Enabled = false;
			this.rectangle1.Location = new Vector(5f, 12f);
			this.rectangle1.Size = new FSize(9f, 3.5f);
			this.rectangle1.Style = "icons";
			// 
			// systemButton
			// 
			this.systemButton.Click +=
				new InputEventHandler(this.systemButton_Click);
			
			// 
			// MinimizeButton
			// 
			this.Elements.AddRange(new Element[] {
				this.systemButton,
				this.rectangle1});
			
			stroke1.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
			stroke1.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			stroke1.Width = 1F;

			this.Styles.Add(new Style("icons", stroke1, new Prodige.Drawing.Styles.SolidFill(
				System.Drawing.Color.FromArgb(223, 214, 217)), null, null));
			
			((System.ComponentModel.ISupportInitialize)(this.systemButton)).EndInit();
			
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}		

		private void systemButton_Click(object sender, InputEventArgs e)
		{
			this.GetCanvas().ParentForm.WindowState =
				System.Windows.Forms.FormWindowState.Minimized;
		}
	}
}
