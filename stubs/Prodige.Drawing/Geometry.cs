// Stand-in for the third-party Prodige vector-drawing library: geometry values, enums and small helpers.
using System;
using System.ComponentModel;
using System.Globalization;

namespace Prodige.Drawing
{
	/// <summary>
	/// Holds the value types of the drawing model, Vector, FSize and FRectangle, plus its enums and
	/// small helpers. PairConverter reads and writes a pair as "a, b": it splits on ',' for the
	/// invariant or a null culture and on the first character of the culture's list separator
	/// otherwise. FRectangle.Map moves a rectangle with its frame and scales its offset and size by
	/// the frames' size ratio, using a ratio of 1 where the source side is zero. For example, the
	/// point (10,10) mapped from (0,0,20,20) to (100,100,40,40) becomes (120,120).
	/// CoordMath.RectangleToClipBounds rounds outward to whole pixels and adds a one-pixel margin
	/// on every side.
	/// </summary>
	[TypeConverter(typeof(PairConverter))]
	public struct Vector
	{
		public Vector(float x, float y) : this() { X = x; Y = y; }
		public float X { get; set; }
		public float Y { get; set; }
	}

	[TypeConverter(typeof(PairConverter))]
	public struct FSize
	{
		public FSize(float width, float height) : this() { Width = width; Height = height; }
		public float Width { get; set; }
		public float Height { get; set; }
		public static explicit operator FSize(System.Drawing.SizeF s) { return new FSize(s.Width, s.Height); }
	}

	// Reads and writes Vector and FSize as the invariant text "a, b" (as resources hold them).
	internal class PairConverter : TypeConverter
	{
		readonly Type _type;
		public PairConverter(Type type) { _type = type; }
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) { return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType); }
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) { return destinationType == typeof(string) || base.CanConvertTo(context, destinationType); }
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			var text = value as string;
			if (text == null) return base.ConvertFrom(context, culture, value);
			var parts = text.Split(culture == CultureInfo.InvariantCulture || culture == null ? ',' : culture.TextInfo.ListSeparator[0]);
			float a = float.Parse(parts[0].Trim(), culture ?? CultureInfo.InvariantCulture), b = float.Parse(parts[1].Trim(), culture ?? CultureInfo.InvariantCulture);
			return _type == typeof(FSize) ? (object)new FSize(a, b) : new Vector(a, b);
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType != typeof(string)) return base.ConvertTo(context, culture, value, destinationType);
			culture = culture ?? CultureInfo.InvariantCulture;
			var sep = culture == CultureInfo.InvariantCulture ? "," : culture.TextInfo.ListSeparator;
			if (value is FSize) { var s = (FSize)value; return string.Format(culture, "{0}{1} {2}", s.Width, sep, s.Height); }
			var v = (Vector)value;
			return string.Format(culture, "{0}{1} {2}", v.X, sep, v.Y);
		}
	}

	public struct FRectangle
	{
		public FRectangle(float x, float y, float width, float height) : this() { X = x; Y = y; Width = width; Height = height; }
		public FRectangle(System.Drawing.Rectangle r) : this(r.X, r.Y, r.Width, r.Height) { }
		public FRectangle(double x, double y, double width, double height) : this((float)x, (float)y, (float)width, (float)height) { }
		public float X { get; set; }
		public float Y { get; set; }
		public float Width { get; set; }
		public float Height { get; set; }
		public float Left { get { return X; } }
		public float Top { get { return Y; } }
		public float Right { get { return X + Width; } }
		public float Bottom { get { return Y + Height; } }
		public bool IsEmpty { get { return Width <= 0 || Height <= 0; } }
		public static explicit operator FRectangle(System.Drawing.Rectangle r) { return new FRectangle(r); }
		internal System.Drawing.RectangleF ToRectangleF() { return new System.Drawing.RectangleF(X, Y, Width, Height); }
		public override string ToString() { return string.Format("{{X={0},Y={1},Width={2},Height={3}}}", X, Y, Width, Height); }

		// Maps r from the old frame to the new one: moved with the frame and scaled by the size ratio.
		internal static FRectangle Map(FRectangle r, FRectangle from, FRectangle to)
		{
			float sx = from.Width != 0 ? to.Width / from.Width : 1, sy = from.Height != 0 ? to.Height / from.Height : 1;
			return new FRectangle(to.X + (r.X - from.X) * sx, to.Y + (r.Y - from.Y) * sy, r.Width * sx, r.Height * sy);
		}

		internal static FRectangle Union(FRectangle a, FRectangle b)
		{
			float l = Math.Min(a.X, b.X), t = Math.Min(a.Y, b.Y);
			return new FRectangle(l, t, Math.Max(a.Right, b.Right) - l, Math.Max(a.Bottom, b.Bottom) - t);
		}
	}

	public struct Radii
	{
		public Radii(float rx, float ry) : this() { RX = rx; RY = ry; }
		internal float RX { get; private set; }
		internal float RY { get; private set; }
	}

	[Flags]
	public enum BoundsChanges
	{
		SetLocation = 1,
		SetSize = 2,
		ANY_CHANGES = 3,
		Size = 4,
		Location = 8,
	}

	public enum ShapeDrawAction
	{
		None, Fill, Stroke, FillAndStroke, FillAndDraw, Reveal, Edge, FillText, DrawString, DrawPath, DrawAndFillPath,
		Draw, EdgeOnly, FillOnly, Text, FillStroke,
	}

	public enum WindowOperation
	{
		None, Move, Close, OkClose, Draggable, Highlight, Callback, Region, Default, Maximize,
	}

	public enum PointType
	{
		Start, Line, Arc, Bezier, End, Close, ControlTwo, Move, Curve, Control1, Control2, BezierControl, BezierEnd, Bezier3, None,
	}

	public enum TransformationReferenceType
	{
		TopLeft,
		Parent,
	}

	public class TransformationReference
	{
		public TransformationReference(TransformationReferenceType type) { Type = type; }
		internal TransformationReferenceType Type { get; private set; }
	}

	public static class CoordMath
	{
		public static System.Drawing.Rectangle RectangleToClipBounds(FRectangle r)
		{
			int l = (int)Math.Floor(r.Left) - 1, t = (int)Math.Floor(r.Top) - 1;
			return new System.Drawing.Rectangle(l, t, (int)Math.Ceiling(r.Right) + 1 - l, (int)Math.Ceiling(r.Bottom) + 1 - t);
		}

		public static System.Drawing.Rectangle RectangleDeviceToPixel(FRectangle r)
		{
			return System.Drawing.Rectangle.Round(r.ToRectangleF());
		}
	}

	public static class Check
	{
		public static void Operation(bool condition, string message)
		{
			if (!condition)
				throw new InvalidOperationException(message);
		}
	}

	public enum GraphicsMode { }
}

namespace Prodige.Drawing.Devices
{
	public static class Mouser
	{
		public static class ButtonKey
		{
			public const System.Windows.Forms.MouseButtons None = System.Windows.Forms.MouseButtons.None;
		}
	}
}

// Namespaces the code only imports.
namespace Prodige.Drawing.Uml { internal static class _NamespaceAnchor { } }
namespace Prodige.Drawing.Animation { internal static class _NamespaceAnchor { } }
namespace Prodige.Drawing.Serializer { internal static class _NamespaceAnchor { } }
namespace Prodige.Drawing.Operations { internal static class _NamespaceAnchor { } }
namespace Prodige.Drawing.Controls { internal static class _NamespaceAnchor { } }
namespace Prodige.Drawing.Win { internal static class _NamespaceAnchor { } }
namespace Prodige.Drawing.Design { internal static class _NamespaceAnchor { } }
namespace Prodige.Winforms { internal static class _NamespaceAnchor { } }
