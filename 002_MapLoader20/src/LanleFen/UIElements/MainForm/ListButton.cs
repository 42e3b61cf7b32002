/*
 * Draws a 15×13 rounded gradient button with a white shine path along its top edge. The background
 * style changes on mouse move, press and leave; mouse move sets mouse_over even while a button is
 * held.
 */
using Prodige.Drawing;
using System.Drawing;
using Prodige.Drawing.Styles;
using System.Drawing.Drawing2D;

namespace LanleFen.UIElements.MainForm
{
	/// <summary>
	/// Summary description for ListButton.
	/// </summary>
	public class ListButton : Picture
	{

		private void InitializeComponent()
		{
			Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke(Color.FromArgb(179, 0, 124), DashStyle.Solid, 0.1f);
			Style style1 = new Prodige.Drawing.Styles.Style("normal", stroke1, new LinearGradientFill(Color.FromArgb(229,157,191), Color.FromArgb(179,0,124), 90f));
			Prodige.Drawing.Styles.Stroke stroke2 = new Prodige.Drawing.Styles.Stroke(Color.FromArgb(179,0,124), DashStyle.Solid, 0.1f);
			Style style2 = new Prodige.Drawing.Styles.Style("mouse_over", stroke2, new LinearGradientFill(Color.FromArgb(179,0,124), Color.FromArgb(229,157,191), 90F));
			Prodige.Drawing.Styles.Stroke stroke3 = new Prodige.Drawing.Styles.Stroke(Color.FromArgb(0,69,106), DashStyle.Solid, 0.1f);
			Style style3 = new Prodige.Drawing.Styles.Style("mouse_down", stroke3, new LinearGradientFill(Color.FromArgb(0, 69, 106), Color.FromArgb(94,141,167), 90f));
			background = new Prodige.Drawing.Rectangle();
			topShine = new Prodige.Drawing.Path();
			group1 = new Group();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// Style
			// 
			Styles.Add(style1);
			Styles.Add(style2);
			Styles.Add(style3);
			// 
			// background
			// 
			background.CornerRadii = new Prodige.Drawing.Radii(2f, 2f);
			background.Location = new Vector(0f, 0f);
			background.Size = new FSize(15f, 13f);
			background.Style = "normal";
			background.MouseMove += new Prodige.Drawing.ElementMouseEventHandler(this.background_MouseMove);
			background.MouseDown += new Prodige.Drawing.ElementMouseEventHandler(this.background_MouseDown);
			background.MouseLeave += new InputEventHandler(this.background_MouseLeave);
			// 
			// topShine
			// 
			topShine.DrawAction = ShapeDrawAction.Fill;
			topShine.Fill = new SolidFill(Color.White);
			topShine.PathPoints.AddRange(new PathPoint[] {
														  new PathPoint(13.11907f, 0.03708148f, PointType.Start),
														  new PathPoint(13.7f, 0.03708148f, PointType.BezierControl),
														  new PathPoint(14.3f, 0.4955865f, PointType.BezierEnd),
														  new PathPoint(14.5f, 0.8188735f),
														  new PathPoint(14.5f, 0.8188735f),
														  new PathPoint(0.5f, 0.8188735f),
														  new PathPoint(0.7f, 0.4955865f, PointType.BezierControl),
														  new PathPoint(1.2f, 0.03708148f, PointType.BezierEnd),
														  new PathPoint(1.943227f, 0.03708148f, PointType.End, true)});
			topShine.Stroke = (new Prodige.Drawing.Styles.Stroke(Color.FromArgb(131, 184, 205, 216), DashStyle.Solid, 0.5f));
			// 
			// group1
			// 
			group1.Elements.AddRange(new Prodige.Drawing.Element[] {
																	   background,
																	   topShine});
			this.Elements.AddRange(new Prodige.Drawing.Element[] {
																	 group1});
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}

		private void background_MouseMove(object sender, Prodige.Drawing.ElementMouseEventArgs e)
		{
			background.Style="mouse_over";
		}	
	
		private void background_MouseDown(object sender, Prodige.Drawing.ElementMouseEventArgs e)
		{
			background.Style="mouse_down";
		}
		private void background_MouseLeave(object sender, InputEventArgs e)
		{
			background.Style="normal";
		}

		public ListButton() : base()
		{
			InitializeComponent();
		}

		private void SystemButton_MouseHover(object sender, InputEventArgs e)
		{
			background.Style="mouse_over";
		}

		Prodige.Drawing.Rectangle background;
		Group group1;
		Path topShine;
	}
}
