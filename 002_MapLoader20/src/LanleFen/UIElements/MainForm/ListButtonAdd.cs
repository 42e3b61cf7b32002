/*
 * Draws a plus sign over a ListButton. It uses two identical white, 2-pixel, round-capped
 * horizontal strokes, and the second is rotated 90 degrees to form the vertical bar. All three
 * elements are grouped together.
 */
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using System.Resources;
using System.Drawing;

namespace LanleFen.UIElements.MainForm
{
	/// <summary>
	/// List button showing a plus sign.
	/// </summary>
	public class ListButtonAdd : Picture
	{
		private ListButton listButton1;
		private Prodige.Drawing.Polyline polyline2;
		private Prodige.Drawing.Group group1;
		private Prodige.Drawing.Polyline polyline1;

		public ListButtonAdd() {
			InitializeComponent();
		}

		#region Component Designer generated code
		private void InitializeComponent() {
			Prodige.Drawing.Styles.Stroke style_stroke=new Stroke(Color.White);
			this.listButton1 = new ListButton();
			this.polyline1 = new Polyline();
			this.polyline2 = new Polyline();
			this.group1 = new Group();
			((System.ComponentModel.ISupportInitialize)(this.listButton1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// polyline1
			// 
			this.polyline1.DrawAction = Prodige.Drawing.ShapeDrawAction.Draw;
			this.polyline1.Enabled = false;
			this.polyline1.Points.AddRange(new Vector[] {
															new Vector(4, 6.5f),
															new Vector(11, 6.5f)});
			this.polyline1.Style = "stroke";
			this.polyline2.DrawAction = Prodige.Drawing.ShapeDrawAction.Draw;
			this.polyline2.Enabled = false;
			this.polyline2.Points.AddRange(new Vector[] {
															new Vector(4, 6.5f),
															new Vector(11, 6.5f)});
			this.polyline2.Rotation = 90f;
			this.polyline2.Style = "stroke";
			// 
			// group1
			// 
			this.group1.Elements.AddRange(new Element[] {
															this.listButton1,
															this.polyline1,
															this.polyline2});
			// 
			// ListButtonAdd
			// 
			this.Elements.AddRange(new Element[] {
													 this.group1});
			style_stroke.DashStyle=System.Drawing.Drawing2D.DashStyle.Solid;
			style_stroke.EndCap=System.Drawing.Drawing2D.LineCap.Round;
			style_stroke.StartCap=System.Drawing.Drawing2D.LineCap.Round;
			style_stroke.Width=2f;
			this.Styles.Add(new Prodige.Drawing.Styles.Style("stroke", style_stroke, null, null, null));
			((System.ComponentModel.ISupportInitialize)(this.listButton1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}
		#endregion
	}
}
