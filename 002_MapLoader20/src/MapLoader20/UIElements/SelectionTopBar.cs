/*
 * Draws a header strip that shows the localized "SELECTEDMAPS" title over a gradient fill, between
 * a light top line and a darker bottom line. Each child is tagged with a LayoutAnchor, and bounds
 * are routed through a LayoutBuilder just as in MainBackground.
 */
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;

using Prodige.Drawing;
using Prodige.Drawing.Styles;

namespace MapLoader20.UIElements
{
	public class SelectionTopBar : Picture
	{
		Path middleFiller;
		Prodige.Drawing.Rectangle title;
		Polyline polyline1;
		Polyline polyline2;

		public SelectionTopBar()
		{
			InitializeComponent();
			middleFiller.Tag = new LayoutAnchor(true, true, true, true);
			title.Tag = new LayoutAnchor(false, true, true, true);
			polyline1.Tag = new LayoutAnchor(true, true, true, true);
			polyline2.Tag = new LayoutAnchor(true, true, true, true);	

			// Created after all four tags are set. The title's right-to-left setting follows
			// Program.RightToLeft.
			_layoutBuilder = new LayoutBuilder(this);
			title.Text = Program.GetString("SELECTEDMAPS");
			title.TextAppearance.RightToLeft = Program.RightToLeft();

			Program.SetStyleFont(base.Styles["text"], Program.MLFonts.MLFONT_BOLD);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.middleFiller = new Prodige.Drawing.Path();
			this.title = new Prodige.Drawing.Rectangle();
			this.polyline1 = new Prodige.Drawing.Polyline();
			this.polyline2 = new Prodige.Drawing.Polyline();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			//
			// middleFiller
			//
			middleFiller.DrawAction = ShapeDrawAction.DrawAndFillPath;
			middleFiller.PathPoints.AddRange(new PathPoint[] {
																 new PathPoint(0,0,PointType.Start),
																 new PathPoint(220,0),
																 new PathPoint(220,18),
																 new PathPoint(0,18)
															 });
			middleFiller.Style = "background";
			//
			// title
			//
			this.title.DrawAction = ShapeDrawAction.DrawPath;
			this.title.Location = new Prodige.Drawing.Vector(2f, 0.8192062f);
			this.title.Size = new Prodige.Drawing.FSize(217f, 17f);
			this.title.Stroke = new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.SolidFill(0f));
			this.title.Style = "text";
			this.title.Text = "Title";
			this.title.TextAppearance = new Prodige.Drawing.Styles.TextAppearance();
			this.title.TextAppearance.FillVisible = true;
			//
			// polyline1
			//
			this.polyline1.DrawAction = ShapeDrawAction.DrawPath;
			this.polyline1.Points.AddRange(new Prodige.Drawing.Vector[] {
																			new Prodige.Drawing.Vector(220f, 0f),
																			new Prodige.Drawing.Vector(0f, 0f),
																		});
			this.polyline1.Stroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(222, 222, 222))
			{
				DashStyle = System.Drawing.Drawing2D.DashStyle.Solid,
				Width = 1f
			};
			//
			// polyline2
			//
			this.polyline2.DrawAction = ShapeDrawAction.DrawPath;
			this.polyline2.Points.AddRange(new Prodige.Drawing.Vector[] {
																			new Prodige.Drawing.Vector(220f, 18f),
																			new Prodige.Drawing.Vector(0f, 18f),
																		});
			this.polyline2.Stroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(133, 133, 125))
			{
				DashStyle = System.Drawing.Drawing2D.DashStyle.Solid,
				Width = 1f
			};
			//
			// Elements
			//
			base.Elements.AddRange(new Prodige.Drawing.Element[] {
																	 middleFiller,
																	 title,
																	 this.polyline1,
																	 this.polyline2,
																 });
			//
			// presentation styles
			//
			base.Styles.Add(new Prodige.Drawing.Styles.Style("text",
				null,
				null,
				new Prodige.Drawing.Styles.TextAppearance(Color.Black)
				{
					ClipToBounds = true,
					FaceName = "Nokia Standard Multiscript",
					HorizontalAlignment = System.Drawing.StringAlignment.Near,
					IncludeTrailingSpaces = false,
					RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias,
					Size = 9f,
					Trimming = System.Drawing.StringTrimming.EllipsisCharacter,
					VerticalAlignment = System.Drawing.StringAlignment.Center,
					Wrap = false
				}, null));
			base.Styles.Add(new Prodige.Drawing.Styles.Style("background",
				null,
				new LinearGradientFill
				{
					Angle = 90f,
					EndColor = Color.FromArgb(200, 200, 200),
					StartColor = Color.FromArgb(214, 214, 214)
				},
				null, null));
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}
		#endregion

		LayoutBuilder _layoutBuilder;

		/// <summary>
		/// Bounds changes go to the builder. Queries fall back to base bounds while the builder's
		/// bounds are empty.
		/// </summary>
		protected override bool SetBoundsCore(FRectangle newBounds, BoundsChanges changes)
		{
			return _layoutBuilder.SetBoundsCore(newBounds, changes);
		}

		protected override FRectangle GetBoundsCore()
		{
			if (_layoutBuilder.Bounds.IsEmpty)
				return base.GetBoundsCore();
			else
				return _layoutBuilder.Bounds;
		}
		
	}
}
