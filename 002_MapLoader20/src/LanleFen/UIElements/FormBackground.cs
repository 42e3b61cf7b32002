/*
 * Draws the main window's chrome as a vector picture: a gradient background, a title, tab and list
 * areas, a status strip, buttons and a corner size grip. Dragging the background moves the host
 * form, dragging the grip resizes it, and double-clicking toggles maximize. The constructor builds
 * the elements, tags each one with a LayoutAnchor and then hands the picture to a LayoutBuilder,
 * which from then on holds the bounds. FitToCanvas pushes the canvas bounds through that builder
 * and then re-aligns the right-hand column by hand. The mouse handlers share _startDrag, where
 * (0,0) means no drag is in progress, and dragging.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using static LanleFen.MLAPI;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using System.Windows.Forms ;

namespace LanleFen.UIElements
{
	public class FormBackground : Prodige.Drawing.Picture
	{
		/// <summary>
		/// Device point of the last press or resize step; (0,0) doubles as the "not dragging"
		/// marker, so a press at exactly that point starts no drag.
		/// </summary>
		private Point	 _startDrag;
		private LayoutBuilder _layoutBuilder;
		private Prodige.Drawing.Rectangle backgroundRect;
		private Prodige.Drawing.Rectangle rectangle1;
		private Prodige.Drawing.Polyline polyline1;
		private Prodige.Drawing.Polyline polyline2;
		private Prodige.Drawing.Polyline polyline3;
		/// <summary>
		/// Set after the first resize step of a grip drag and cleared on mouse up; the minimum-size
		/// clamping only applies once it is set.
		/// </summary>
		private bool dragging = false;
		private bool _resizeEnabled = true;
		private SystemMenu systemMenu;
		private FillTopBar fillTopBar;
		public DownloadButton downloadButton;
		private Prodige.Drawing.PointText versionText;
		private Prodige.Drawing.PointText copyrightText;
		private SelectionTopBar selectionTopBar;
		private Prodige.Drawing.Rectangle topRegionBar;
		private Prodige.Drawing.Group sizer;
		private Prodige.Drawing.Image logo;
		private Prodige.Drawing.Image s2g_logo;
		public DeleteButton clearMapsButton;
		private Prodige.Drawing.Image image1;
		private Prodige.Drawing.PointText pointText1;
		private MMCStatus sdStatus ;
		private TabBackground tabBackground1;
		private Prodige.Drawing.Polyline polyline4;
		private FlowLayoutContainer _topRegionContainer;

		public FormBackground()
		{
			InitializeComponent();

			this.pointText1.Text = Program.GetString( "APPTITLE" ) ;

			this._topRegionContainer = new FlowLayoutContainer(3, true);
			this._topRegionContainer.Bounds = this.topRegionBar.Bounds;
			// Inserted just before the last element, which InitializeComponent leaves as sdStatus,
			// and sized to the topRegionBar outline.
			this.Elements.Insert(this.Elements.Count - 1, this._topRegionContainer);

			this.backgroundRect.Tag = new LayoutAnchor( true, true, true, true ) ;
			this.systemMenu.Tag = new LayoutAnchor(false, true, true, false);
			this.versionText.Tag = new LayoutAnchor(false, false, true, true);
			this.copyrightText.Tag = new LayoutAnchor(false, false, true, true);
			this.downloadButton.Tag = new LayoutAnchor(false, false, true, true, true, false);
			this.clearMapsButton.Tag = new LayoutAnchor(false, false, true, true, true, false);
			this.sdStatus.Tag = new LayoutAnchor(false, false , true , true , true , false) ;
			this.sizer.Tag = new LayoutAnchor(false, false, true, true);
			this.selectionTopBar.Tag = new LayoutAnchor(false, true, true, false, true, false);
			this.fillTopBar.Tag = new LayoutAnchor(true, true, false, false, true, false);
			this._topRegionContainer.Tag = new LayoutAnchor(true, true, false, false, false, false);
			this.s2g_logo.Tag = new LayoutAnchor(true, false, false, true, false, false);
			this.tabBackground1.Tag = new LayoutAnchor(true, true, true, true, false, false);

			// Created only after every Tag is set; from here on SetBoundsCore and GetBoundsCore
			// route through this builder.
			this._layoutBuilder = new LayoutBuilder(this);

			this.copyrightText.Text = Program.GetString("COPYRIGHT");
			this.copyrightText.TextAppearance.RightToLeft = Program.RightToLeft ();
			if(Program.RightToLeft ())
			    this.copyrightText.TextAppearance.HorizontalAlignment = StringAlignment.Near;

			this.versionText.Text = Program.GetString("VERSIONLABEL") + " " + Program.GetString("VERSION");
			this.versionText.TextAppearance.RightToLeft = Program.RightToLeft ();

			this.copyrightText.TextAppearance.FaceName = Program.FontName (Program.MLFonts.MLFont_Light);
			this.versionText.TextAppearance.FaceName = Program.FontName (Program.MLFonts.MLFont_Light);

			Program.SetStyleFont (this.Styles["mainHeader"], Program.MLFonts.MLFont_Bold);
		}

		public System.Drawing.Rectangle GetDownloadListBounds()
		{
			// Area under selectionTopBar down to the top of sdStatus; left, top and width are
			// rounded by adding 0.5 and truncating, so 458.6 gives 459, while the height is only
			// truncated.
			return new System.Drawing.Rectangle(
			(int)(selectionTopBar.Left + 0.5),
			(int)(selectionTopBar.Bottom + 0.5),
			(int)( selectionTopBar.Width + 0.5 ),
			(int)(sdStatus.Top - selectionTopBar.Bottom));
		}

		public System.Drawing.Rectangle GetBrowseListBounds()
		{
			// Area under fillTopBar, running 40 units past the bottom of downloadButton.
			return new System.Drawing.Rectangle(
				(int)(fillTopBar.Left + 0.5),
				(int)(fillTopBar.Bottom + 0.5),
				(int)( fillTopBar.Width + 0.5 ),
				(int)(downloadButton.Bottom - fillTopBar.Bottom + 40));
		}

		public void UpdateSDStatus(long totalDownloadBytes, long totalAvailableBytes)
		{
			sdStatus.UpdateStatus(totalDownloadBytes, totalAvailableBytes);
		}

		public void BringTopButtonToFront(TopButton button)
		{
			// A button that is not in the top region is ignored; otherwise it is moved to the end
			// of the container's list.
			if (!this._topRegionContainer.Elements.Contains(button))
				return;

			this._topRegionContainer.Elements.Remove(button);
			this._topRegionContainer.Elements.Insert(this._topRegionContainer.Elements.Count, button);
		}

		public TopButton AddTopButton(InetItemBase tag, InputEventHandler callback, bool active)
		{
			// The index given is the count before adding, so the first button gets 0, the second
			// 1.
			TopButton button = new TopButton(tag, active, (uint)this._topRegionContainer.Elements.Count);
			button.Click += callback;
			this._topRegionContainer.Elements.Add(button);
			return button;
		}

		/// <summary>
		/// Runs the full parameterless constructor first; with resizing off the grip is hidden, and
		/// the grip move handler and the double-click handler also check the flag.
		/// </summary>
		public FormBackground( bool haveResizeEnabled ) : this()
		{
			this._resizeEnabled = haveResizeEnabled;

			if (!this._resizeEnabled)
				this.sizer.Visible = false;
		}

		public void FitToCanvas()
		{
			Prodige.Drawing.Canvas canvas = this.GetCanvas();

			// With no canvas or an empty canvas the current layout is kept.
			if (canvas == null || canvas.Bounds.IsEmpty)
				return;

			this.SetBoundsCore((Prodige.Drawing.FRectangle)canvas.Bounds, BoundsChanges.Location | BoundsChanges.Size);
			
			this.DoHackLayout();
		}
		
		/// <summary>
		/// The right column is tied to fillTopBar's right edge and downloadButton's right edge. For
		/// example, a fillTopBar right edge of 400 and a downloadButton right edge of 670 give
		/// selectionTopBar and sdStatus a left of 430 and a width of 240. clearMapsButton reads
		/// selectionTopBar.Left, so it must be placed after it.
		/// </summary>
		private void DoHackLayout()
		{
			//---------- Part 1: Adapt the controls to their new size!
			
			this.fillTopBar.Left = (float) Math.Round(this.fillTopBar.Left);
			this.fillTopBar.Width = (float) Math.Round(this.fillTopBar.Width);
			
			this.selectionTopBar.Left = this.fillTopBar.Right + 30;
			this.sdStatus.Left = this.selectionTopBar.Left;
			
			this.selectionTopBar.Width = this.downloadButton.Right  -	this.fillTopBar.Right - 30;
			this.sdStatus.Width =  this.selectionTopBar.Width;
			
			this.clearMapsButton.Left = this.selectionTopBar.Left;
			this.clearMapsButton.Width = this.downloadButton.Left - 10 - this.clearMapsButton.Left;
		}

		#region Visual Studio Component Designer generated code
		/// <summary>
		/// The sizer's MouseDown shares backgroundRect_MouseDown, so both the move and the resize
		/// start from the same _startDrag capture.
		/// </summary>
		private void InitializeComponent()
		{
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill1 = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.Diagonal);
			Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(108)), ((System.Byte)(109)), ((System.Byte)(104))));
			Prodige.Drawing.Styles.Stroke stroke4 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224))));
			Prodige.Drawing.Styles.Stroke stroke5 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224))));
			Prodige.Drawing.Styles.Stroke stroke6 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224))));
			Prodige.Drawing.Styles.TextAppearance textAppearance1 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
			Prodige.Drawing.Styles.TextAppearance textAppearance2 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormBackground));
			Prodige.Drawing.Styles.TextAppearance textAppearance3 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
			this.backgroundRect = new Prodige.Drawing.Rectangle();
			this.rectangle1 = new Prodige.Drawing.Rectangle();
			this.polyline1 = new Prodige.Drawing.Polyline();
			this.polyline2 = new Prodige.Drawing.Polyline();
			this.polyline3 = new Prodige.Drawing.Polyline();
			this.versionText = new Prodige.Drawing.PointText();
			this.copyrightText = new Prodige.Drawing.PointText();
			this.topRegionBar = new Prodige.Drawing.Rectangle();
			this.sizer = new Prodige.Drawing.Group();
			this.logo = new Prodige.Drawing.Image();
			this.s2g_logo = new Prodige.Drawing.Image();
			this.image1 = new Prodige.Drawing.Image();
			this.pointText1 = new Prodige.Drawing.PointText();
			this.polyline4 = new Prodige.Drawing.Polyline();
			this.tabBackground1 = new LanleFen.UIElements.TabBackground();
			this.systemMenu = new LanleFen.UIElements.SystemMenu();
			this.downloadButton = new LanleFen.UIElements.DownloadButton();
			this.selectionTopBar = new LanleFen.UIElements.SelectionTopBar();
			this.fillTopBar = new LanleFen.UIElements.FillTopBar();
			this.clearMapsButton = new LanleFen.UIElements.DeleteButton();
			this.sdStatus = new LanleFen.UIElements.MMCStatus();
			((System.ComponentModel.ISupportInitialize)(this.tabBackground1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.systemMenu)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.downloadButton)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.selectionTopBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.fillTopBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.clearMapsButton)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sdStatus)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// backgroundRect
			// 
			this.backgroundRect.CornerRadii = new Prodige.Drawing.Radii(2, 2);
			linearGradientFill1.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(90)), ((System.Byte)(90)), ((System.Byte)(80)));
			linearGradientFill1.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(59)), ((System.Byte)(60)), ((System.Byte)(52)));
			this.backgroundRect.Fill = linearGradientFill1;
			this.backgroundRect.Location = new Prodige.Drawing.Vector(0, -3);
			this.backgroundRect.Size = new Prodige.Drawing.FSize(700, 586);
			stroke1.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
			stroke1.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			stroke1.TransformWidth = false;
			stroke1.Width = 1;
			this.backgroundRect.Stroke = stroke1;
			this.backgroundRect.MouseMove += new Prodige.Drawing.ElementMouseEventHandler(this.backgroundRect_MouseMove);
			this.backgroundRect.DoubleClick += new Prodige.Drawing.InputEventHandler(this.backgroundRect_DoubleClick);
			this.backgroundRect.MouseDown += new Prodige.Drawing.ElementMouseEventHandler(this.backgroundRect_MouseDown);
			this.backgroundRect.MouseLeave += new Prodige.Drawing.InputEventHandler(this.backgroundRect_MouseLeave);
			this.backgroundRect.MouseUp += new Prodige.Drawing.ElementMouseEventHandler(this.backgroundRect_MouseUp);
			// 
			// rectangle1
			// 
			this.rectangle1.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
			this.rectangle1.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.White);
			this.rectangle1.Location = new Prodige.Drawing.Vector(674, 560);
			this.rectangle1.Size = new Prodige.Drawing.FSize(18, 18);
			// 
			// polyline1
			// 
			this.polyline1.DrawAction = Prodige.Drawing.ShapeDrawAction.Draw;
			this.polyline1.Points.AddRange(new Prodige.Drawing.Vector[] {
																			new Prodige.Drawing.Vector(687, 577),
																			new Prodige.Drawing.Vector(691, 573)});
			stroke4.EndCap = System.Drawing.Drawing2D.LineCap.Round;
			stroke4.StartCap = System.Drawing.Drawing2D.LineCap.Round;
			stroke4.Width = 2;
			this.polyline1.Stroke = stroke4;
			// 
			// polyline2
			// 
			this.polyline2.DrawAction = Prodige.Drawing.ShapeDrawAction.Draw;
			this.polyline2.Points.AddRange(new Prodige.Drawing.Vector[] {
																			new Prodige.Drawing.Vector(682.8001F, 576.8F),
																			new Prodige.Drawing.Vector(690.8001F, 568.8F)});
			stroke5.EndCap = System.Drawing.Drawing2D.LineCap.Round;
			stroke5.StartCap = System.Drawing.Drawing2D.LineCap.Round;
			stroke5.Width = 2;
			this.polyline2.Stroke = stroke5;
			// 
			// polyline3
			// 
			this.polyline3.DrawAction = Prodige.Drawing.ShapeDrawAction.Draw;
			this.polyline3.Points.AddRange(new Prodige.Drawing.Vector[] {
																			new Prodige.Drawing.Vector(678, 577),
																			new Prodige.Drawing.Vector(691, 564)});
			stroke6.EndCap = System.Drawing.Drawing2D.LineCap.Round;
			stroke6.StartCap = System.Drawing.Drawing2D.LineCap.Round;
			stroke6.Width = 2;
			this.polyline3.Stroke = stroke6;
			// 
			// versionText
			// 
			this.versionText.Enabled = false;
			this.versionText.Location = new Prodige.Drawing.Vector(319, 560);
			this.versionText.Text = "NOKIA Map Loader Version 1.1";
			textAppearance1.FaceName = "Nokia Standard Light";
			textAppearance1.HorizontalAlignment = System.Drawing.StringAlignment.Near;
			textAppearance1.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			textAppearance1.Size = 9;
			textAppearance1.SizeUnit = System.Drawing.GraphicsUnit.Pixel;
			this.versionText.TextAppearance = textAppearance1;
			// 
			// copyrightText
			// 
			this.copyrightText.Enabled = false;
			this.copyrightText.Location = new Prodige.Drawing.Vector(669, 560);
			this.copyrightText.Text = "© 2007 Nokia";
			textAppearance2.FaceName = "Nokia Standard Light";
			textAppearance2.HorizontalAlignment = System.Drawing.StringAlignment.Far;
			textAppearance2.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			textAppearance2.Size = 9;
			textAppearance2.SizeUnit = System.Drawing.GraphicsUnit.Pixel;
			this.copyrightText.TextAppearance = textAppearance2;
			// 
			// topRegionBar
			// 
			this.topRegionBar.DrawAction = Prodige.Drawing.ShapeDrawAction.Draw;
			this.topRegionBar.Location = new Prodige.Drawing.Vector(28, 63);
			this.topRegionBar.Size = new Prodige.Drawing.FSize(396, 30);
			this.topRegionBar.Stroke = new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.SolidFill(0));
			// 
			// sizer
			// 
			this.sizer.Elements.AddRange(new Prodige.Drawing.Element[] {
																		   this.rectangle1,
																		   this.polyline1,
																		   this.polyline2,
																		   this.polyline3});
			this.sizer.Fill = new Prodige.Drawing.Styles.SolidFill(0);
			this.sizer.MouseMove += new Prodige.Drawing.ElementMouseEventHandler(this.sizer_MouseMove);
			this.sizer.MouseDown += new Prodige.Drawing.ElementMouseEventHandler(this.backgroundRect_MouseDown);
			this.sizer.MouseLeave += new Prodige.Drawing.InputEventHandler(this.sizer_MouseLeave);
			this.sizer.MouseUp += new Prodige.Drawing.ElementMouseEventHandler(this.sizer_MouseUp);
			// 
			// logo
			// 
			this.logo.Enabled = false;
			this.logo.ImageData = "logo";
			this.logo.Location = new Prodige.Drawing.Vector(29, 35);
			this.logo.Size = new Prodige.Drawing.FSize(305, 30);
			this.logo.Visible = false;
			// 
			// s2g_logo
			// 
			this.s2g_logo.Enabled = false;
			this.s2g_logo.ImageData = "s2g_logo";
			this.s2g_logo.Location = new Prodige.Drawing.Vector(29, 530);
			this.s2g_logo.Size = new Prodige.Drawing.FSize(112, 34);
			this.s2g_logo.Visible = false;
			// 
			// image1
			// 
			this.image1.ImageData = "NokiaIcon";
			this.image1.Location = new Prodige.Drawing.Vector(10, 11);
			this.image1.Size = new Prodige.Drawing.FSize(16, 16);
			// 
			// pointText1
			// 
			this.pointText1.Location = new Prodige.Drawing.Vector(30, 20);
			this.pointText1.Style = "mainHeader";
			this.pointText1.Text = "Nokia Map Loader";
			// 
			// polyline4
			// 
			this.polyline4.Closed = true;
			this.polyline4.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255))));
			this.polyline4.Points.AddRange ( new Prodige.Drawing.Vector[] 
			{
				new Prodige.Drawing.Vector ( 488 , 436 ) ,
				new Prodige.Drawing.Vector ( 488 , 456 ) ,
				new Prodige.Drawing.Vector ( 468 , 456 ) ,
				new Prodige.Drawing.Vector ( 468 , 448.0001F ) ,
                new Prodige.Drawing.Vector ( 481.0002F , 436 ) 
             } ) ; 
			this.polyline4.Stroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255))));
			this.polyline4.WindowOperation = Prodige.Drawing.WindowOperation.Region;
			// 
			// tabBackground1
			// 
			this.tabBackground1.Location = new Prodige.Drawing.Vector(3, 38);
			// 
			// systemMenu
			// 
			this.systemMenu.Location = new Prodige.Drawing.Vector(610, 8);
			// 
			// downloadButton
			// 
			this.downloadButton.Location = new Prodige.Drawing.Vector(563, 451);
			// 
			// selectionTopBar
			// 
			this.selectionTopBar.Location = new Prodige.Drawing.Vector(458, 118);
			this.selectionTopBar.RenderAppearance = new Prodige.Drawing.Styles.RenderAppearance(System.Drawing.Drawing2D.SmoothingMode.None);
			this.selectionTopBar.TransformationReference = new Prodige.Drawing.TransformationReference(Prodige.Drawing.TransformationReferenceType.Parent);
			// 
			// fillTopBar
			// 
			this.fillTopBar.Location = new Prodige.Drawing.Vector(28, 118);
			this.fillTopBar.RenderAppearance = new Prodige.Drawing.Styles.RenderAppearance(System.Drawing.Drawing2D.SmoothingMode.None);
			// 
			// clearMapsButton
			// 
			this.clearMapsButton.Location = new Prodige.Drawing.Vector(457, 451);
			// 
			// sdStatus
			// 
			this.sdStatus.Location = new Prodige.Drawing.Vector(449.0001F, 409);
			// 
			// this
			// 
			this.Elements.AddRange(new Prodige.Drawing.Element[] {
																	 this.backgroundRect,
																	 this.tabBackground1,
																	 this.polyline4,
																	 this.systemMenu,
																	 this.downloadButton,
																	 this.versionText,
																	 this.copyrightText,
																	 this.sizer,
																	 this.selectionTopBar,
																	 this.topRegionBar,
																	 this.logo,
																	 this.fillTopBar,
																	 this.s2g_logo,
																	 this.clearMapsButton,
																	 this.image1,
																	 this.pointText1,
																	 this.sdStatus});
			this.ImageDataObjects.Add(new Prodige.Drawing.ImageData("logo", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects")))));
			this.ImageDataObjects.Add(new Prodige.Drawing.ImageData("NokiaIcon", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects1")))));
			this.ImageDataObjects.Add(new Prodige.Drawing.ImageData("s2g_logo", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects2")))));
			textAppearance3.FaceName = "Nokia Standard Multiscript";
			textAppearance3.HorizontalAlignment = System.Drawing.StringAlignment.Near;
			textAppearance3.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			textAppearance3.Size = 15;
			textAppearance3.SizeUnit = System.Drawing.GraphicsUnit.Pixel;
			this.Styles.Add(new Prodige.Drawing.Styles.Style("mainHeader", null, null, textAppearance3, null));
			((System.ComponentModel.ISupportInitialize)(this.tabBackground1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.systemMenu)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.downloadButton)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.selectionTopBar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.fillTopBar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.clearMapsButton)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sdStatus)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}

		#region Interface Event Handler Methods
		private void backgroundRect_MouseDown(object sender, Prodige.Drawing.ElementMouseEventArgs e)
		{
			Form form = GetCanvas().ParentForm;
			// A maximized form can't be moved or resized; the mouse is not captured and _startDrag
			// stays at (0,0).
			if(form.WindowState == FormWindowState.Maximized)
			{
				return;
			}
			((Element)sender).CaptureMouse();

			_startDrag = new Point((int) e.DevicePoint.X, (int) e.DevicePoint.Y) ;

			if (sender == this.sizer)
				form.Cursor = Cursors.SizeNWSE;
		}

		private void backgroundRect_MouseMove(object sender, Prodige.Drawing.ElementMouseEventArgs e)
		{
			Point canvasPoint = new Point((int) e.DevicePoint.X , (int) e.DevicePoint.Y );

			//compare the point
			if (_startDrag.X != 0 ||_startDrag.Y != 0 ) 
			{
				// A 3-pixel dead zone stops clicks from nudging the form. For example, a press at
				// (100,50) and a move to (110,48) shift the form by +10, -2.
				if (Math.Abs(canvasPoint.X - _startDrag.X) > 3 || Math.Abs(canvasPoint.Y - _startDrag.Y) > 3)
				{
					Form form =  GetCanvas().ParentForm ;
					
					// calculate the new location
					form.Location = new Point(form.Location.X + canvasPoint.X - _startDrag.X,form.Location.Y + canvasPoint.Y - _startDrag.Y);			
				}
			}
		}

		private void backgroundRect_MouseUp(object sender, Prodige.Drawing.ElementMouseEventArgs e)
		{
			//release the capture
			((Element)sender).ReleaseMouseCapture();
			// Restores the "not dragging" marker.
			_startDrag = new Point(0,0);
		}

		private void backgroundRect_MouseLeave(object sender, Prodige.Drawing.InputEventArgs e)
		{
			// Leaving the background also ends a move.
			_startDrag = new Point(0,0);
		}

		private void sizer_MouseMove(object sender, Prodige.Drawing.ElementMouseEventArgs e)
		{
			if (!this._resizeEnabled)
				return ;

			Form form =  GetCanvas().ParentForm ;

			Point canvasPoint = new Point((int) e.DevicePoint.X , (int) e.DevicePoint.Y );

			if(form.WindowState != FormWindowState.Maximized)
			{
				form.Cursor = Cursors.SizeNWSE;
			}

			//compare the point
			if (_startDrag.X != 0 ||_startDrag.Y != 0 ) 
			{
				if(this.dragging)
				{
					// At the minimum width, and with the pointer left of the right edge, the start
					// is re-based so that shrinking past the minimum builds up no offset; growing
					// resumes as soon as the pointer moves right again.
					if(form.Size.Width == form.MinimumSize.Width && canvasPoint.X < (form.Width-2))
					{
						_startDrag.X = canvasPoint.X;
					}

					if(form.Size.Height == form.MinimumSize.Height && canvasPoint.Y < (form.Height-2))
					{
						_startDrag.Y = canvasPoint.Y;
					}
				}
				// Grows the form by the pointer's step. For example, going from (690,575) to
				// (700,580) adds 10 to the width and 5 to the height. The start then becomes the
				// current point, so each move applies only its own increment.
				form.Size = new Size( form.Size.Width + canvasPoint.X - _startDrag.X , form.Size.Height + canvasPoint.Y - _startDrag.Y) ;
				this.dragging = true;
				_startDrag = canvasPoint ;
			}
		}

		private void sizer_MouseUp(object sender, Prodige.Drawing.ElementMouseEventArgs e)
		{
			//release the capture and set dragging false
			this.sizer.ReleaseMouseCapture();
			_startDrag = new Point(0,0);
			// Ends the resize: restores the cursor and clears both pieces of shared drag state.
			GetCanvas().ParentForm.Cursor = Cursors.Default;
			this.dragging = false;
		}

		private void sizer_MouseLeave(object sender, Prodige.Drawing.InputEventArgs e)
		{
			// Only the cursor is reset; any drag state stays until mouse up.
			GetCanvas().ParentForm.Cursor = Cursors.Default;
		}

		#endregion

		#region Form mask generation

		public Region GetRegion()
		{
			// The region is built from the rounded background outline before the path is disposed.
			using (GraphicsPath path = new GraphicsPath())
			{
				this.backgroundRect.AddToGraphicsPath(path);
			
				return new Region(path);
			}
		}

		#endregion

		protected override bool SetBoundsCore(FRectangle newBounds, BoundsChanges changes)
		{
			return _layoutBuilder.SetBoundsCore(newBounds, changes);
		}

		protected override FRectangle GetBoundsCore()
		{
			// Until the builder holds a non-empty rectangle, the base bounds are reported.
			if (_layoutBuilder.Bounds.IsEmpty)
				return base.GetBoundsCore();
			return _layoutBuilder.Bounds;
		}

		#region Find the maximizeButton to force a new layout when the form is maximized.

		private Element FindControl(Composite composite, string name)
		{
			// Depth-first search that matches on the element's runtime type name; a composite's
			// children are searched before the composite itself is tested, and null comes back
			// when nothing matches.
			foreach (Element element in composite.Elements)
			{
				if (element.IsComposite)
				{					
					Element foundElement = FindControl((Composite)element, name);
					
					if (foundElement != null)
						return foundElement;
				}
				
				if (element.GetType().Name == name)
					return element;
			}

			return null;
		}

		#endregion

		private void backgroundRect_DoubleClick(object sender, Prodige.Drawing.InputEventArgs e)
		{
			// Double-clicking toggles maximize only when resizing is enabled, passing the button
			// found inside systemMenu.
			if (_resizeEnabled)
			{
				MaximizeButton maximizeButton = (MaximizeButton) FindControl(this.systemMenu, "MaximizeButton");
				MaximizeButton.ToggleMaximize(maximizeButton, GetCanvas().ParentForm);
			}
		}

		private Prodige.Drawing.FRectangle RoundToInteger(Prodige.Drawing.FRectangle r)
		{
			// Math.Round rounds halves to even by default, so 2.5 becomes 2 and 3.5 becomes 4.
			r = new Prodige.Drawing.FRectangle(Math.Round(r.X), Math.Round(r.Y), Math.Round(r.Width), Math.Round(r.Height));
			return r;
		}

		#endregion
	}
}
