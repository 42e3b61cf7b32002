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
			Prodige.Drawing.Styles.TextAppearance g=new TextAppearance(Color.FromArgb(223, 214, 217));
			Prodige.Drawing.Styles.Stroke i=new Stroke(Color.FromArgb(37, 38, 33));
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

			g.FaceName="Tahoma";
			g.FontStyle=System.Drawing.FontStyle.Bold;
			g.Size=16f;
			g.SizeUnit=GraphicsUnit.Pixel;
			i.Width=1f;
			g.Stroke=i;
			g.StrokeVisible=true;
			this.Styles.Add(new Prodige.Drawing.Styles.Style("text", null, null, g, null));

			this.WindowOperation=WindowOperation.Close;

			((System.ComponentModel.ISupportInitialize)(this.systemButtonRed)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}
		#endregion

		private void systemButton_Click(object sender, InputEventArgs e) {
			Canvas c=GetCanvas();
			if (c != null)
				((System.Windows.Forms.Form)(c.ParentForm)).Close();
		}
	}
}
