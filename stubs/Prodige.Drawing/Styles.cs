// Stand-in for the third-party Prodige vector-drawing library: fills, strokes, text appearances and styles.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Runtime.CompilerServices;

namespace Prodige.Drawing.Styles
{
	/// <summary>
	/// Fills and strokes turn into GDI+ brushes and pens on demand, and each returns null when it
	/// would paint nothing: a fully transparent solid colour, a gradient over an empty rectangle,
	/// or an image name that does not resolve. With two or more gradient stops, they are sorted by
	/// position and the first and last are pinned to 0 and 1. TextAppearance stores only the values
	/// that were set, keyed by property name through CallerMemberName, so Over can lay an element's
	/// settings over its style's; its getters return fixed defaults for anything unset. The
	/// StyleCollection indexer returns the last style added under a name, so a later Add shadows an
	/// earlier one.
	/// </summary>
	public interface FillParent
	{
		Color Color { get; set; }
	}

	public abstract class Fill
	{
		// imageOf resolves an ImageData name; null when the fill paints nothing.
		internal abstract Brush MakeBrush(RectangleF r, Func<string, System.Drawing.Image> imageOf);
	}

	public class SolidFill : Fill
	{
		public SolidFill(Color color) { Color = color; }
		public SolidFill(Color? color) { Color = color ?? Color.Transparent; }
		public SolidFill(float opacity) { Color = Color.FromArgb((int)(Math.Max(0, Math.Min(1, opacity)) * 255), Color.Black); }
		public Color Color { get; set; }

		internal override Brush MakeBrush(RectangleF r, Func<string, System.Drawing.Image> imageOf)
		{
			return Color.A == 0 ? null : new SolidBrush(Color);
		}
	}

	public enum GradientType
	{
		Linear, Linear2, Blend, Rectilinear, TopBottom, Vertical,
		Custom, Triangular, Diagonal, LinearGradient, TopToBottom, Radial, ForwardDiagonal, MirroredRepeat,
	}

	public class GradientColor
	{
		public GradientColor(float position, Color color) { Position = position; Color = color; }
		internal float Position { get; private set; }
		internal Color Color { get; private set; }
	}

	public class GradientColorCollection
	{
		internal readonly List<GradientColor> List = new List<GradientColor>();
		public void AddRange(GradientColor[] colors) { List.AddRange(colors); }
	}

	public class LinearGradientFill : Fill
	{
		readonly GradientColorCollection _colors = new GradientColorCollection();

		public LinearGradientFill() { StartColor = Color.White; EndColor = Color.Black; StartOpacity = EndOpacity = 1; BlendFocus = BlendFocusScale = 1; }
		public LinearGradientFill(GradientType type) : this() { Type = type; }
		public LinearGradientFill(GradientType type, GradientColor[] colors, float angle) : this(type) { _colors.AddRange(colors); Angle = angle; }
		public LinearGradientFill(Color startColor, Color endColor, float angle) : this() { StartColor = startColor; EndColor = endColor; Angle = angle; }
		internal GradientType Type { get; set; }
		public float StartOpacity { get; set; }
		public float Angle { get; set; }
		public Color StartColor { get; set; }
		public Color EndColor { get; set; }
		public float BlendFocus { get; set; }
		public float BlendFocusScale { get; set; }
		public float EndOpacity { get; set; }
		public GradientColorCollection GradientColors { get { return _colors; } }

		static Color Fade(Color c, float opacity) { return Color.FromArgb((int)(c.A * Math.Max(0, Math.Min(1, opacity))), c); }

		internal override Brush MakeBrush(RectangleF r, Func<string, System.Drawing.Image> imageOf)
		{
			if (r.Width <= 0 || r.Height <= 0)
				return null;
			var b = new LinearGradientBrush(RectangleF.Inflate(r, 0.5f, 0.5f), Fade(StartColor, StartOpacity), Fade(EndColor, EndOpacity), Angle);
			if (_colors.List.Count >= 2) {
				var stops = _colors.List.ToArray();
				Array.Sort(stops, (x, y) => x.Position.CompareTo(y.Position));
				var cb = new ColorBlend(stops.Length);
				for (int i = 0; i < stops.Length; i++) {
					cb.Colors[i] = stops[i].Color;
					cb.Positions[i] = i == 0 ? 0 : i == stops.Length - 1 ? 1 : Math.Max(0, Math.Min(1, stops[i].Position));
				}
				b.InterpolationColors = cb;
			}
			else if (Type == GradientType.Blend || Type == GradientType.Triangular || BlendFocus < 1)
				b.SetBlendTriangularShape(Math.Max(0, Math.Min(1, BlendFocus)), Math.Max(0, Math.Min(1, BlendFocusScale)));
			return b;
		}
	}

	public class ImageFill : Fill
	{
		public ImageFill(string imageName, WrapMode wrapMode) { ImageName = imageName; WrapMode = wrapMode; }
		internal string ImageName { get; private set; }
		internal WrapMode WrapMode { get; private set; }

		internal override Brush MakeBrush(RectangleF r, Func<string, System.Drawing.Image> imageOf)
		{
			var img = imageOf(ImageName);
			if (img == null)
				return null;
			var b = new TextureBrush(img, WrapMode);
			b.TranslateTransform(r.X, r.Y);
			if (WrapMode == WrapMode.Clamp)
				b.ScaleTransform(r.Width / img.Width, r.Height / img.Height);
			return b;
		}
	}

	public class Stroke
	{
		public Stroke(Color color) : this(new SolidFill(color)) { }
		public Stroke(Fill fill) { StrokeFill = fill; Width = 1; DashStyle = DashStyle.Solid; }
		public Stroke(Color color, DashStyle dashStyle, float width) : this(color) { DashStyle = dashStyle; Width = width; }
		internal Fill StrokeFill { get; set; }
		public LineCap StartCap { get; set; }
		public LineCap EndCap { get; set; }
		public bool TransformWidth { get; set; }
		public float Width { get; set; }
		public DashStyle DashStyle { get; set; }
		public PenAlignment Alignment { get; set; }

		internal Pen MakePen(RectangleF r, Func<string, System.Drawing.Image> imageOf)
		{
			var solid = StrokeFill as SolidFill;
			if (solid != null && solid.Color.A == 0 || StrokeFill == null)
				return null;
			Pen p;
			if (solid != null)
				p = new Pen(solid.Color, Width);
			else {
				var brush = StrokeFill.MakeBrush(r, imageOf);
				if (brush == null)
					return null;
				p = new Pen(brush, Width);
			}
			p.DashStyle = DashStyle;
			p.StartCap = StartCap;
			p.EndCap = EndCap;
			p.Alignment = Alignment;
			return p;
		}
	}

	public enum HotkeyDisplay
	{
		Show,
		Ampersand,
		Remove,
	}

	public enum StylePrecedence
	{
		Style,
		Before,
		Interactive,
	}

	public class RenderAppearance
	{
		public RenderAppearance(SmoothingMode smoothingMode) { SmoothingMode = smoothingMode; }
		internal SmoothingMode SmoothingMode { get; private set; }
	}

	public delegate void FindFontFamilyEventHandler(object sender, FindFontFamilyEventArgs args);

	public class FindFontFamilyEventArgs : EventArgs
	{
		internal FindFontFamilyEventArgs(string familyName) { FamilyName = familyName; }
		public string FamilyName { get; private set; }
		public FontFamily FontFamily { get; set; }
	}

	// Keeps only the values that were set, so that an element's own appearance can be laid over its style's.
	public class TextAppearance : FillParent, IDisposable
	{
		readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		public TextAppearance() { }
		public TextAppearance(Color color) { Color = color; }
		public static event FindFontFamilyEventHandler FindFontFamily;

		T Get<T>(T fallback, [CallerMemberName] string name = null) { object v; return _values.TryGetValue(name, out v) ? (T)v : fallback; }
		void Set(object value, [CallerMemberName] string name = null) { _values[name] = value; }

		public Color Color { get { return Get(Color.Black); } set { Set(value); } }
		public string FaceName { get { return Get("DejaVu Sans"); } set { Set(value); } }
		public float Size { get { return Get(10f); } set { Set(value); } }
		public GraphicsUnit SizeUnit { get { return Get(GraphicsUnit.Point); } set { Set(value); } }
		public FontStyle FontStyle { get { return Get(FontStyle.Regular); } set { Set(value); } }
		public StringAlignment HorizontalAlignment { get { return Get(StringAlignment.Near); } set { Set(value); } }
		public StringAlignment VerticalAlignment { get { return Get(StringAlignment.Near); } set { Set(value); } }
		public TextRenderingHint RenderingHint { get { return Get(TextRenderingHint.AntiAlias); } set { Set(value); } }
		public StringTrimming Trimming { get { return Get(StringTrimming.Character); } set { Set(value); } }
		public bool RightToLeft { get { return Get(false); } set { Set(value); } }
		public bool ClipToBounds { get { return Get(false); } set { Set(value); } }
		public bool Wrap { get { return Get(true); } set { Set(value); } }
		public bool FillVisible { get { return Get(true); } set { Set(value); } }
		public bool StrokeVisible { get { return Get(false); } set { Set(value); } }
		public bool IncludeTrailingSpaces { get { return Get(false); } set { Set(value); } }
		public float LeftPadding { get { return Get(0f); } set { Set(value); } }
		public HotkeyDisplay HotkeyDisplay { get { return Get(HotkeyDisplay.Show); } set { Set(value); } }
		public Stroke Stroke { get { return Get<Stroke>(null); } set { Set(value); } }

		public Font ToFont()
		{
			var handler = FindFontFamily;
			if (handler != null) {
				var args = new FindFontFamilyEventArgs(FaceName);
				handler(this, args);
				if (args.FontFamily != null)
					return new Font(args.FontFamily, Size, FontStyle, SizeUnit);
			}
			return new Font(FaceName, Size, FontStyle, SizeUnit);
		}

		// Holds no unmanaged resources: stays usable after Dispose.
		public void Dispose() { }

		// A copy with this one's values laid over baseAppearance's.
		internal TextAppearance Over(TextAppearance baseAppearance)
		{
			var t = new TextAppearance();
			if (baseAppearance != null)
				foreach (var kv in baseAppearance._values)
					t._values[kv.Key] = kv.Value;
			foreach (var kv in _values)
				t._values[kv.Key] = kv.Value;
			return t;
		}

		internal StringFormat MakeFormat()
		{
			var f = new StringFormat(StringFormat.GenericDefault);
			f.Alignment = HorizontalAlignment;
			f.LineAlignment = VerticalAlignment;
			f.Trimming = Trimming;
			if (!Wrap) f.FormatFlags |= StringFormatFlags.NoWrap;
			if (!ClipToBounds) f.FormatFlags |= StringFormatFlags.NoClip;
			if (RightToLeft) f.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
			if (IncludeTrailingSpaces) f.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
			f.HotkeyPrefix = HotkeyDisplay == HotkeyDisplay.Show ? System.Drawing.Text.HotkeyPrefix.Show
				: HotkeyDisplay == HotkeyDisplay.Remove ? System.Drawing.Text.HotkeyPrefix.Hide : System.Drawing.Text.HotkeyPrefix.None;
			return f;
		}
	}

	public class Style : ICloneable
	{
		public Style(string name, Stroke stroke, Fill fill, TextAppearance textAppearance, RenderAppearance renderAppearance)
			: this(name, stroke, fill, textAppearance, renderAppearance, null, StylePrecedence.Style) { }
		public Style(string name, Stroke stroke, Fill fill, TextAppearance textAppearance) : this(name, stroke, fill, textAppearance, null) { }
		public Style(string name, Stroke stroke, Fill fill) : this(name, stroke, fill, null, null) { }
		public Style(string name, Stroke stroke, Fill fill, TextAppearance textAppearance, RenderAppearance renderAppearance, string baseStyle, StylePrecedence precedence)
		{
			Name = name; Stroke = stroke; Fill = fill; TextAppearance = textAppearance; RenderAppearance = renderAppearance; BaseStyle = baseStyle;
		}
		internal string Name { get; private set; }
		internal Stroke Stroke { get; set; }
		internal RenderAppearance RenderAppearance { get; set; }
		internal string BaseStyle { get; private set; }
		public Fill Fill { get; set; }
		public TextAppearance TextAppearance { get; set; }

		public Style Clone()
		{
			var s = (Style)MemberwiseClone();
			if (TextAppearance != null)
				s.TextAppearance = TextAppearance.Over(null);
			return s;
		}

		object ICloneable.Clone() { return Clone(); }
	}

	public class StyleCollection
	{
		readonly List<Style> _list = new List<Style>();

		public StyleCollection() { }
		public Style this[string name] { get { return name == null ? null : _list.FindLast(s => s.Name == name); } }
		public void Add(Style style) { _list.Add(style); }
		public void Remove(Style style) { _list.Remove(style); }
	}
}
