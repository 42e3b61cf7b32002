// Stand-in for the third-party Prodige vector-drawing library: the element tree.
// All elements of one Picture tree share one coordinate space (device pixels of the hosting Canvas).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Prodige.Drawing.Styles;

namespace Prodige.Drawing
{
	/// <summary>
	/// Holds the element tree: a Composite keeps its children in a ChildCollection, and inserting a
	/// child there detaches it from any earlier parent, sets the new parent and calls Changed,
	/// which repaints the Canvas reached through the topmost Picture's HostCanvas. An element's
	/// effective fill, stroke and text appearance come from its own value first, then from a Style
	/// found by name in the Styles of the nearest enclosing Picture that has it, with base styles
	/// supplying what a style leaves unset. Images are looked up the same way, through each
	/// Picture's ImageDataObjects. A Composite reports the union of its children's bounds, and
	/// setting its bounds maps every child from the old frame to the new one. Shapes build a
	/// GraphicsPath in MakePath and are drawn through Renderer.DrawShape.
	/// </summary>
	public class ImageData
	{
		public ImageData(string name, System.Drawing.Image image) { Name = name; Image = image; }
		internal string Name { get; private set; }
		internal System.Drawing.Image Image { get; private set; }
	}

	public class ImageDataCollection
	{
		readonly List<ImageData> _list = new List<ImageData>();
		public void Add(ImageData data) { _list.Add(data); }
		internal System.Drawing.Image Find(string name) { var d = _list.FindLast(x => x.Name == name); return d == null ? null : d.Image; }
	}

	public delegate void InputEventHandler(object sender, InputEventArgs e);
	public delegate void ElementMouseEventHandler(object sender, ElementMouseEventArgs e);
	public delegate void DrawEventHandler(object sender, DrawEventArgs e);

	public class InputEventArgs : EventArgs
	{
		public InputEventArgs() { Chain = new Element[0]; }
		internal Element[] Chain { get; set; }
		public IEnumerable<Element> AffectedElements { get { return Chain; } }
	}

	public class ElementMouseEventArgs : InputEventArgs
	{
		internal ElementMouseEventArgs(Element[] chain, System.Windows.Forms.MouseButtons button, Vector point) { Chain = chain; Button = button; DevicePoint = point; }
		public System.Windows.Forms.MouseButtons Button { get; private set; }
		public Vector DevicePoint { get; private set; }
	}

	public class DrawEventArgs : EventArgs
	{
		readonly Graphics _graphics;
		internal DrawEventArgs(Graphics g, System.Drawing.Rectangle clip, Color back) { _graphics = g; ClipRectangle = clip; BackgroundColor = back; }
		public System.Drawing.Rectangle ClipRectangle { get; private set; }
		public Color BackgroundColor { get; private set; }
		public void DrawBackground() { using (var b = new SolidBrush(BackgroundColor)) _graphics.FillRectangle(b, ClipRectangle); }
	}

	public class ChildCollection : IEnumerable<Element>
	{
		readonly List<Element> _list = new List<Element>();
		readonly Composite _owner;

		internal ChildCollection(Composite owner) { _owner = owner; }
		public int Count { get { return _list.Count; } }
		public Element this[string name] { get { return _list.Find(e => e.Name == name); } }
		public void Add(Element e) { Insert(_list.Count, e); }
		public void AddRange(Element[] elements) { foreach (var e in elements) Add(e); }
		public void Insert(int index, Element e)
		{
			if (e.Parent != null) e.Parent.Elements.Remove(e);
			_list.Insert(Math.Min(index, _list.Count), e);
			e.SetParent(_owner);
			_owner.Changed();
		}
		public void Remove(Element e)
		{
			if (_list.Remove(e)) { e.SetParent(null); _owner.Changed(); }
		}
		public int IndexOf(Element e) { return _list.IndexOf(e); }
		public bool Contains(Element e) { return _list.Contains(e); }
		// Enumerates a copy, so handlers may change the tree while it is walked.
		public IEnumerator<Element> GetEnumerator() { return ((IEnumerable<Element>)_list.ToArray()).GetEnumerator(); }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public abstract class Element : IDisposable
	{
		FRectangle _bounds;
		Composite _parent;
		bool _visible = true;
		Fill _fill;
		Stroke _stroke;
		TextAppearance _textAppearance;
		string _style;

		protected Element() { Enabled = true; }

		public string Name { get; set; }
		public object Tag { get; set; }
		public string Style { get { return _style; } set { _style = value; Changed(); } }
		public bool Visible { get { return _visible; } set { _visible = value; Changed(); } }
		public bool Enabled { get; set; }
		public Vector Location
		{
			get { var b = Bounds; return new Vector(b.X, b.Y); }
			set { var b = Bounds; SetBoundsCore(new FRectangle(value.X, value.Y, b.Width, b.Height), BoundsChanges.SetLocation); Changed(); }
		}
		public FSize Size
		{
			get { var b = Bounds; return new FSize(b.Width, b.Height); }
			set { var b = Bounds; SetBoundsCore(new FRectangle(b.X, b.Y, value.Width, value.Height), BoundsChanges.SetSize); Changed(); }
		}
		public FRectangle Bounds
		{
			get { return GetBoundsCore(); }
			set { SetBoundsCore(value, BoundsChanges.ANY_CHANGES); Changed(); }
		}
		public FRectangle DeviceBounds { get { return RectangleElementToDevice(Bounds); } }
		public float Left { get { return Bounds.X; } set { Location = new Vector(value, Top); } }
		public float Top { get { return Bounds.Y; } set { Location = new Vector(Left, value); } }
		public float Width { get { return Bounds.Width; } set { Size = new FSize(value, Height); } }
		public float Height { get { return Bounds.Height; } set { Size = new FSize(Width, value); } }
		public float Right { get { return Bounds.Right; } }
		public float Bottom { get { return Bounds.Bottom; } set { Height = value - Top; } }
		public WindowOperation WindowOperation { get; set; }
		public Fill Fill { get { return _fill; } set { _fill = value; Changed(); } }
		public Stroke Stroke { get { return _stroke; } set { _stroke = value; Changed(); } }
		public TextAppearance TextAppearance { get { return _textAppearance; } set { _textAppearance = value; Changed(); } }
		public Picture PictureParent { get { for (var p = _parent; p != null; p = p.Parent) if (p is Picture) return (Picture)p; return null; } }
		public Composite Parent { get { return _parent; } }
		public Picture GetTopPicture()
		{
			Picture top = this as Picture;
			for (var p = _parent; p != null; p = p.Parent)
				if (p is Picture) top = (Picture)p;
			return top;
		}
		public RenderAppearance RenderAppearance { get; set; }
		public TransformationReference TransformationReference { get; set; }
		public bool IsComposite { get { return this is Composite; } }
		public float Rotation { get; set; }

		public void CaptureMouse() { var c = GetCanvas(); if (c != null) c.Captured = this; }
		public void ReleaseMouseCapture() { var c = GetCanvas(); if (c != null && c.Captured == this) c.Captured = null; }
		public void Invalidate() { Changed(); }
		public Canvas GetCanvas() { var top = GetTopPicture(); return top == null ? null : top.HostCanvas; }
		public FRectangle RectangleElementToDevice(FRectangle r)
		{
			var c = GetCanvas();
			return c == null ? r : new FRectangle(r.X + c.PicturePadding.Width, r.Y + c.PicturePadding.Height, r.Width, r.Height);
		}

		protected virtual bool SetBoundsCore(FRectangle newBounds, BoundsChanges changes) { _bounds = newBounds; return true; }
		protected virtual FRectangle GetBoundsCore() { return _bounds; }

		public event InputEventHandler Click;
		public event InputEventHandler DoubleClick;
		public event InputEventHandler MouseEnter;
		public event InputEventHandler MouseLeave;
		public event InputEventHandler MouseHover;
		public event ElementMouseEventHandler MouseMove;
		public event ElementMouseEventHandler MouseDown;
		public event ElementMouseEventHandler MouseUp;

		public virtual void OnClick(InputEventArgs e) { if (Click != null) Click(this, e); }
		public virtual void OnMouseHover(InputEventArgs e) { if (MouseHover != null) MouseHover(this, e); }
		public virtual void OnMouseLeave(InputEventArgs e) { if (MouseLeave != null) MouseLeave(this, e); }
		public virtual void OnMouseMove(ElementMouseEventArgs e) { if (MouseMove != null) MouseMove(this, e); }
		internal void RaiseDoubleClick(InputEventArgs e) { if (DoubleClick != null) DoubleClick(this, e); }
		internal void RaiseMouseEnter(InputEventArgs e) { if (MouseEnter != null) MouseEnter(this, e); }
		internal void RaiseMouseDown(ElementMouseEventArgs e) { if (MouseDown != null) MouseDown(this, e); }
		internal void RaiseMouseUp(ElementMouseEventArgs e) { if (MouseUp != null) MouseUp(this, e); }

		public virtual void Dispose() { }

		internal void SetParent(Composite parent) { _parent = parent; }

		// Asks the hosting canvas, if any, to repaint.
		internal void Changed() { var c = GetCanvas(); if (c != null) c.Repaint(); }

		// An element without a style of its own takes the style of the group it is in.
		internal Style FindStyle() { return _style == null && _parent is Group ? _parent.FindStyle() : FindStyle(_style); }

		internal Style FindStyle(string name)
		{
			if (name == null) return null;
			for (Element e = this; e != null; e = e.Parent) {
				var p = e as Picture;
				var s = p == null ? null : p.Styles[name];
				if (s != null) return s;
			}
			return null;
		}

		// What a style leaves unset comes from its base style (looked up like the style itself).
		Style BaseOf(Style s) { return s.BaseStyle == s.Name ? null : FindStyle(s.BaseStyle); }
		Fill StyleFill(Style s) { return s == null ? null : s.Fill ?? StyleFill(BaseOf(s)); }
		Stroke StyleStroke(Style s) { return s == null ? null : s.Stroke ?? StyleStroke(BaseOf(s)); }
		TextAppearance StyleText(Style s)
		{
			if (s == null) return null;
			var b = StyleText(BaseOf(s));
			return s.TextAppearance == null ? b : s.TextAppearance.Over(b);
		}

		internal System.Drawing.Image FindImage(string name)
		{
			for (Element e = this; e != null; e = e.Parent) {
				var p = e as Picture;
				var img = p == null ? null : p.ImageDataObjects.Find(name);
				if (img != null) return img;
			}
			return null;
		}

		internal Fill EffectiveFill { get { return _fill ?? StyleFill(FindStyle()); } }
		internal Stroke EffectiveStroke { get { return _stroke ?? StyleStroke(FindStyle()); } }
		internal TextAppearance EffectiveTextAppearance
		{
			get
			{
				var st = StyleText(FindStyle());
				return _textAppearance == null ? st : _textAppearance.Over(st);
			}
		}

		// Where the mouse counts as on this element.
		internal virtual bool HitTest(PointF p)
		{
			var b = Bounds.ToRectangleF();
			b.Inflate(b.Width < 4 ? 2 : 0, b.Height < 4 ? 2 : 0);
			return b.Contains(p);
		}

		internal virtual void Render(Graphics g) { }
	}

	public class Shape : Element
	{
		string _text;

		public Shape() { DrawAction = ShapeDrawAction.FillAndStroke; }
		public ShapeDrawAction DrawAction { get; set; }
		public string Text { get { return _text; } set { _text = value; Changed(); } }

		internal bool Fills
		{
			get
			{
				switch (DrawAction) {
					case ShapeDrawAction.Fill: case ShapeDrawAction.FillAndStroke: case ShapeDrawAction.FillAndDraw: case ShapeDrawAction.DrawAndFillPath:
					case ShapeDrawAction.FillOnly: case ShapeDrawAction.FillStroke: case ShapeDrawAction.Reveal: return true;
					default: return false;
				}
			}
		}

		internal bool Strokes
		{
			get
			{
				switch (DrawAction) {
					case ShapeDrawAction.Stroke: case ShapeDrawAction.FillAndStroke: case ShapeDrawAction.FillAndDraw: case ShapeDrawAction.Edge:
					case ShapeDrawAction.DrawPath: case ShapeDrawAction.DrawAndFillPath: case ShapeDrawAction.Draw: case ShapeDrawAction.EdgeOnly:
					case ShapeDrawAction.FillStroke: return true;
					default: return false;
				}
			}
		}

		// The outline to fill and stroke; null for text-only shapes.
		internal virtual GraphicsPath MakePath() { return null; }

		internal override void Render(Graphics g) { Renderer.DrawShape(g, this); }
	}

	public class Rectangle : Shape
	{
		public Rectangle() { Rounded = true; }
		public Rectangle(FRectangle bounds) : this() { Bounds = bounds; }
		public Radii CornerRadii { get; set; }
		public bool Rounded { get; set; }

		public void AddToGraphicsPath(GraphicsPath path)
		{
			var b = Bounds;
			float rx = Rounded ? Math.Min(CornerRadii.RX, b.Width / 2) : 0, ry = Rounded ? Math.Min(CornerRadii.RY, b.Height / 2) : 0;
			if (rx <= 0 || ry <= 0) {
				path.AddRectangle(b.ToRectangleF());
				return;
			}
			path.StartFigure();
			path.AddArc(b.X, b.Y, 2 * rx, 2 * ry, 180, 90);
			path.AddArc(b.Right - 2 * rx, b.Y, 2 * rx, 2 * ry, 270, 90);
			path.AddArc(b.Right - 2 * rx, b.Bottom - 2 * ry, 2 * rx, 2 * ry, 0, 90);
			path.AddArc(b.X, b.Bottom - 2 * ry, 2 * rx, 2 * ry, 90, 90);
			path.CloseFigure();
		}

		internal override GraphicsPath MakePath() { var p = new GraphicsPath(); AddToGraphicsPath(p); return p; }
	}

	public class Pie : Shape
	{
		public Pie() { StartAngle = 90; }
		public float StartAngle { get; set; }

		internal override GraphicsPath MakePath()
		{
			var b = Bounds;
			var p = new GraphicsPath();
			if (b.Width > 0 && b.Height > 0)
				p.AddPie(b.X, b.Y, b.Width, b.Height, StartAngle, 180);
			return p;
		}
	}

	public class VectorCollection
	{
		internal readonly List<Vector> List = new List<Vector>();
		readonly Element _owner;
		internal VectorCollection(Element owner) { _owner = owner; }
		public void Clear() { List.Clear(); _owner.Changed(); }
		public void AddRange(Vector[] points) { List.AddRange(points); _owner.Changed(); }
	}

	public class Polyline : Shape
	{
		readonly VectorCollection _points;

		public Polyline() { _points = new VectorCollection(this); }
		public VectorCollection Points { get { return _points; } }
		public bool Closed { get; set; }

		protected override FRectangle GetBoundsCore() { return Renderer.BoundsOf(_points.List.Select(v => new PointF(v.X, v.Y))); }
		protected override bool SetBoundsCore(FRectangle newBounds, BoundsChanges changes)
		{
			var old = GetBoundsCore();
			for (int i = 0; i < _points.List.Count; i++) {
				var r = FRectangle.Map(new FRectangle(_points.List[i].X, _points.List[i].Y, 0, 0), old, newBounds);
				_points.List[i] = new Vector(r.X, r.Y);
			}
			return true;
		}

		internal override GraphicsPath MakePath()
		{
			var p = new GraphicsPath();
			if (_points.List.Count > 1)
				p.AddLines(_points.List.Select(v => new PointF(v.X, v.Y)).ToArray());
			if (Closed) p.CloseFigure();
			return p;
		}
	}

	public struct PathPoint
	{
		public PathPoint(float x, float y) : this(x, y, PointType.Line) { }
		public PathPoint(float x, float y, PointType type) : this(x, y, type, false) { }
		public PathPoint(float x, float y, PointType type, bool closeFigure) : this() { X = x; Y = y; Type = type; CloseFigure = closeFigure; }
		internal float X { get; set; }
		internal float Y { get; set; }
		internal PointType Type { get; private set; }
		internal bool CloseFigure { get; private set; }
	}

	public class PathPointCollection
	{
		internal readonly List<PathPoint> List = new List<PathPoint>();
		readonly Element _owner;
		internal PathPointCollection(Element owner) { _owner = owner; }
		public void AddRange(PathPoint[] points) { List.AddRange(points); _owner.Changed(); }
	}

	public class Path : Shape
	{
		readonly PathPointCollection _points;

		public Path() { _points = new PathPointCollection(this); }
		public PathPointCollection PathPoints { get { return _points; } }

		protected override FRectangle GetBoundsCore() { return Renderer.BoundsOf(_points.List.Select(v => new PointF(v.X, v.Y))); }
		protected override bool SetBoundsCore(FRectangle newBounds, BoundsChanges changes)
		{
			var old = GetBoundsCore();
			for (int i = 0; i < _points.List.Count; i++) {
				var pp = _points.List[i];
				var r = FRectangle.Map(new FRectangle(pp.X, pp.Y, 0, 0), old, newBounds);
				pp.X = r.X; pp.Y = r.Y;
				_points.List[i] = pp;
			}
			return true;
		}

		internal override GraphicsPath MakePath()
		{
			var path = new GraphicsPath();
			PointF? last = null;
			var controls = new List<PointF>();
			foreach (var pp in _points.List) {
				var pt = new PointF(pp.X, pp.Y);
				switch (pp.Type) {
					case PointType.Start: case PointType.Move:
						path.StartFigure();
						controls.Clear();
						last = pt;
						break;
					case PointType.Bezier: case PointType.Bezier3: case PointType.BezierControl: case PointType.BezierEnd: case PointType.Control1:
					case PointType.Control2: case PointType.ControlTwo: case PointType.Curve:
						controls.Add(pt);
						if (controls.Count == 3 && last != null) {
							path.AddBezier(last.Value, controls[0], controls[1], controls[2]);
							last = controls[2];
							controls.Clear();
						}
						break;
					default:
						if (last != null) path.AddLine(last.Value, pt);
						last = pt;
						break;
				}
				if (pp.CloseFigure || pp.Type == PointType.Close) path.CloseFigure();
			}
			return path;
		}
	}

	public class Text : Shape { }

	public class PointText : Text
	{
		public System.Drawing.Rectangle GetTextPixelBounds()
		{
			var ta = EffectiveTextAppearance ?? new TextAppearance();
			using (var bmp = new Bitmap(1, 1))
			using (var g = Graphics.FromImage(bmp))
			using (var font = ta.ToFont()) {
				var size = g.MeasureString(Text ?? "", font);
				var b = Bounds;
				return System.Drawing.Rectangle.Ceiling(new RectangleF(b.X, b.Y, size.Width, size.Height));
			}
		}
	}

	public class Image : Element
	{
		string _imageData;

		public string ImageData { get { return _imageData; } set { _imageData = value; Changed(); } }

		protected override FRectangle GetBoundsCore()
		{
			var b = base.GetBoundsCore();
			var img = b.Width == 0 && b.Height == 0 ? FindImage(_imageData) : null;
			return img == null ? b : new FRectangle(b.X, b.Y, img.Width, img.Height);
		}

		internal override void Render(Graphics g)
		{
			var img = FindImage(_imageData);
			if (img != null) g.DrawImage(img, Bounds.ToRectangleF());
		}
	}

	public class Composite : Element
	{
		readonly ChildCollection _elements;

		public Composite() { _elements = new ChildCollection(this); }
		public ChildCollection Elements { get { return _elements; } }

		// The union of the visible children's bounds (of all children while none is visible); the own bounds while there are no children.
		protected override FRectangle GetBoundsCore()
		{
			FRectangle? u = null;
			bool anyVisible = _elements.Any(e => e.Visible);
			foreach (var e in _elements)
				if (e.Visible || !anyVisible)
					u = u == null ? e.Bounds : FRectangle.Union(u.Value, e.Bounds);
			return u ?? base.GetBoundsCore();
		}

		// Moves and scales the children from the old bounds to the new ones.
		protected override bool SetBoundsCore(FRectangle newBounds, BoundsChanges changes)
		{
			var old = Bounds;
			foreach (var e in _elements)
				e.Bounds = FRectangle.Map(e.Bounds, old, newBounds);
			return base.SetBoundsCore(newBounds, changes);
		}

		internal override bool HitTest(PointF p) { return false; }

		internal override void Render(Graphics g)
		{
			foreach (var e in _elements)
				if (e.Visible)
					Renderer.Draw(g, e);
		}
	}

	public class Group : Composite { }

	public interface CloseButton
	{
		WindowOperation WindowOperation { get; set; }
		event InputEventHandler Click;
	}

	public class Picture : Composite, ISupportInitialize, CloseButton
	{
		readonly StyleCollection _styles = new StyleCollection();
		readonly ImageDataCollection _images = new ImageDataCollection();

		public StyleCollection Styles { get { return _styles; } }
		public ImageDataCollection ImageDataObjects { get { return _images; } }
		public System.Windows.Forms.Control Control { get { return GetCanvas(); } }
		public event DrawEventHandler DrawBackground;
		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { Changed(); }

		internal Canvas HostCanvas { get; set; }

		internal bool RaiseDrawBackground(DrawEventArgs e)
		{
			if (DrawBackground == null) return false;
			DrawBackground(this, e);
			return true;
		}
	}
}
