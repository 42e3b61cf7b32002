// Stand-in for the third-party Prodige vector-drawing library: the control that draws a Picture with GDI+
// and passes mouse input to its elements, and the borderless form that hosts one.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Prodige.Drawing.Styles;

namespace Prodige.Drawing
{
	internal static class Renderer
	{
		internal static FRectangle BoundsOf(IEnumerable<PointF> points)
		{
			float l = float.MaxValue, t = float.MaxValue, r = float.MinValue, b = float.MinValue;
			foreach (var p in points) {
				l = Math.Min(l, p.X); t = Math.Min(t, p.Y); r = Math.Max(r, p.X); b = Math.Max(b, p.Y);
			}
			return l > r ? new FRectangle() : new FRectangle(l, t, r - l, b - t);
		}

		internal static void Draw(Graphics g, Element e)
		{
			var state = g.Save();
			try {
				if (e.Rotation != 0) {
					var b = e.Bounds;
					g.TranslateTransform(b.X + b.Width / 2, b.Y + b.Height / 2);
					g.RotateTransform(e.Rotation);
					g.TranslateTransform(-(b.X + b.Width / 2), -(b.Y + b.Height / 2));
				}
				e.Render(g);
			}
			catch (Exception ex) {
				System.Diagnostics.Debug.WriteLine("Prodige stand-in: drawing " + e.Name + " failed: " + ex.Message);
			}
			finally {
				g.Restore(state);
			}
		}

		internal static void DrawShape(Graphics g, Shape s)
		{
			var b = s.Bounds.ToRectangleF();
			using (var path = s.MakePath()) {
				if (path != null && path.PointCount > 0) {
					Fill fill = s.EffectiveFill;
					if (s.Fills && fill != null)
						using (var brush = fill.MakeBrush(b, s.FindImage))
							if (brush != null) g.FillPath(brush, path);
					Stroke stroke = s.EffectiveStroke;
					if ((s.Strokes || s is Polyline) && stroke != null)
						using (var pen = stroke.MakePen(b, s.FindImage))
							if (pen != null) g.DrawPath(pen, path);
				}
			}
			if (!string.IsNullOrEmpty(s.Text))
				DrawText(g, s, b);
		}

		static void DrawText(Graphics g, Shape s, RectangleF b)
		{
			var ta = s.EffectiveTextAppearance ?? new TextAppearance();
			if (!ta.FillVisible) return;
			g.TextRenderingHint = ta.RenderingHint;
			using (var font = ta.ToFont())
			using (var format = ta.MakeFormat())
			using (var brush = new SolidBrush(ta.Color)) {
				if (b.Width <= 0 || b.Height <= 0)
					g.DrawString(s.Text, font, brush, b.Location, format);
				else {
					b.X += ta.LeftPadding;
					b.Width -= ta.LeftPadding;
					g.DrawString(s.Text, font, brush, b, format);
				}
			}
		}
	}

	public class Canvas : UserControl
	{
		Picture _picture;
		Size _padding;
		Element[] _hover = new Element[0];
		readonly Timer _hoverTimer = new Timer { Interval = 500 };
		Form _dragForm;
		Point _dragStart, _dragFormStart;

		public Canvas()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
			_hoverTimer.Tick += delegate {
				_hoverTimer.Stop();
				var chain = _hover;
				foreach (var e in chain) e.OnMouseHover(new InputEventArgs { Chain = chain });
			};
		}

		public Picture Picture
		{
			get { return _picture; }
			set
			{
				if (_picture != null) _picture.HostCanvas = null;
				_picture = value;
				if (_picture != null) _picture.HostCanvas = this;
				Invalidate();
			}
		}

		public System.Drawing.Size PicturePadding { get { return _padding; } set { _padding = value; Invalidate(); } }

		Element _captured;
		internal Element Captured { get { return _captured; } set { _captured = value; Capture = value != null; } }

		internal void Repaint()
		{
			if (!IsHandleCreated || IsDisposed) return;
			if (InvokeRequired) BeginInvoke((MethodInvoker)Invalidate);
			else Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (_picture == null || !_picture.Visible) return;
			var g = e.Graphics;
			g.SmoothingMode = SmoothingMode.AntiAlias;
			g.TranslateTransform(_padding.Width, _padding.Height);
			_picture.RaiseDrawBackground(new DrawEventArgs(g, e.ClipRectangle, BackColor));
			Renderer.Draw(g, _picture);
		}

		// The element under the point and its ancestors, innermost first.
		Element[] ChainAt(Point p)
		{
			if (Captured != null) return ChainOf(Captured);
			if (_picture == null || !_picture.Visible || !_picture.Enabled) return new Element[0];
			var hit = HitTest(_picture, new PointF(p.X - _padding.Width, p.Y - _padding.Height));
			return ChainOf(hit ?? _picture);
		}

		static Element HitTest(Composite c, PointF p)
		{
			var children = c.Elements.ToArray();
			for (int i = children.Length - 1; i >= 0; i--) {
				var e = children[i];
				if (!e.Visible || !e.Enabled) continue;
				var hit = e is Composite ? HitTest((Composite)e, p) : e.HitTest(p) ? e : null;
				if (hit != null) return hit;
			}
			return null;
		}

		static Element[] ChainOf(Element e)
		{
			var list = new List<Element>();
			for (; e != null; e = e.Parent) list.Add(e);
			return list.ToArray();
		}

		ElementMouseEventArgs Args(Element[] chain, MouseEventArgs e)
		{
			return new ElementMouseEventArgs(chain, e.Button, new Vector(e.X, e.Y));
		}

		void UpdateHover(Element[] chain)
		{
			var old = _hover;
			_hover = chain;
			foreach (var e in old.Where(x => !chain.Contains(x))) e.OnMouseLeave(new InputEventArgs { Chain = old });
			foreach (var e in chain.Where(x => !old.Contains(x))) e.RaiseMouseEnter(new InputEventArgs { Chain = chain });
			if (chain.Length > 0 && (old.Length == 0 || old[0] != chain[0])) {
				_hoverTimer.Stop();
				_hoverTimer.Start();
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (_dragForm != null) {
				var pos = Cursor.Position;
				_dragForm.Location = new Point(_dragFormStart.X + pos.X - _dragStart.X, _dragFormStart.Y + pos.Y - _dragStart.Y);
				return;
			}
			var chain = ChainAt(e.Location);
			UpdateHover(chain);
			foreach (var el in chain) el.OnMouseMove(Args(chain, e));
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			_hoverTimer.Stop();
			if (_dragForm == null && Captured == null) UpdateHover(new Element[0]);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			var chain = ChainAt(e.Location);
			foreach (var el in chain) el.RaiseMouseDown(Args(chain, e));
			if (e.Button == MouseButtons.Left && chain.Any(x => x.WindowOperation == WindowOperation.Move || x.WindowOperation == WindowOperation.Draggable)) {
				_dragForm = FindForm();
				_dragStart = Cursor.Position;
				if (_dragForm != null) _dragFormStart = _dragForm.Location;
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			_dragForm = null;
			var chain = ChainAt(e.Location);
			foreach (var el in chain) el.RaiseMouseUp(Args(chain, e));
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			var chain = ChainAt(e.Location);
			foreach (var el in chain) el.OnClick(Args(chain, e));
			var op = chain.Select(x => x.WindowOperation).FirstOrDefault(x => x == WindowOperation.Close || x == WindowOperation.OkClose);
			var form = FindForm();
			if (op != WindowOperation.None && form != null && !form.IsDisposed) {
				if (op == WindowOperation.OkClose) form.DialogResult = DialogResult.OK;
				form.Close();
			}
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			var chain = ChainAt(e.Location);
			foreach (var el in chain) el.RaiseDoubleClick(Args(chain, e));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) _hoverTimer.Dispose();
			base.Dispose(disposing);
		}
	}

	public class TranslucentForm : Form, ISupportInitialize
	{
		readonly Canvas _canvas = new Canvas { Dock = DockStyle.Fill };

		public TranslucentForm()
		{
			FormBorderStyle = FormBorderStyle.None;
			KeyPreview = true;
			Controls.Add(_canvas);
		}

		public Picture Picture { get { return _canvas.Picture; } set { _canvas.Picture = value; } }

		// Controls the code adds stay above the canvas.
		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			if (e.Control != _canvas) _canvas.SendToBack();
		}

		public new System.Drawing.Size Padding { get { return _canvas.PicturePadding; } set { _canvas.PicturePadding = value; } }
		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }
	}
}
