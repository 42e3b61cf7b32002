/*
 * Shows a SystemButton overlaid with a bold "?" label in one group; a click on the group calls
 * Program.ShowHelp.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using Prodige.Drawing;
using Prodige.Drawing.Styles;

namespace LanleFen.UIElements
{
	/// <summary>
	/// Summary description for HelpButton.
	/// </summary>
	public class HelpButton : Picture
	{
		private Prodige.Drawing.PointText pointText1;
		/// <summary>
		/// Holding the button and the label in one group lets them share a single Click handler.
		/// </summary>
		private Prodige.Drawing.Group group1;
		private LanleFen.UIElements.SystemButton systemButton1;

		public HelpButton()
		{
			InitializeComponent();
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			Prodige.Drawing.Styles.TextAppearance textAppearance1 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.FromArgb(((System.Byte)(223)), ((System.Byte)(214)), ((System.Byte)(217))));
			Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(37)), ((System.Byte)(38)), ((System.Byte)(33))));
			this.pointText1 = new Prodige.Drawing.PointText();
			this.group1 = new Prodige.Drawing.Group();
			this.systemButton1 = new LanleFen.UIElements.SystemButton();
			((System.ComponentModel.ISupportInitialize)(this.systemButton1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// pointText1
			// 
			this.pointText1.Enabled = false;
			this.pointText1.Location = new Prodige.Drawing.Vector(9.876781F, 10.52807F);
			this.pointText1.Style = "text";
			this.pointText1.Text = "?";
			// 
			// group1
			// 
			this.group1.Elements.AddRange(new Prodige.Drawing.Element[] {
																			this.systemButton1,
																			this.pointText1});
			this.group1.Click += new Prodige.Drawing.InputEventHandler(this.group1_Click);
			// 
			// Elements
			// 
			this.Elements.AddRange(new Prodige.Drawing.Element[] {
																	this.group1});
			textAppearance1.FaceName = "Tahoma";
			textAppearance1.FontStyle = System.Drawing.FontStyle.Bold;
			textAppearance1.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			textAppearance1.Size = 14F;
			textAppearance1.SizeUnit = System.Drawing.GraphicsUnit.Pixel;
			stroke1.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			stroke1.Width = 0.75F;
			textAppearance1.Stroke = stroke1;
			textAppearance1.StrokeVisible = true;
			// 
			// styles
			// 
			this.Styles.Add(new Prodige.Drawing.Styles.Style("text", null, null, textAppearance1, null));
			((System.ComponentModel.ISupportInitialize)(this.systemButton1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}
		#endregion
		#region UI Handlers
		private void group1_Click(object sender, Prodige.Drawing.InputEventArgs e)
		{
			Program.ShowHelp();
		}

		#endregion
	}
}
