/*
 * Gives the property names for an image skin: size mode, stretch margins and image.
 */
using System.Drawing;

namespace Lizard.Windows.Skin {
	public static class SerializableImageProperty {
		public const string SizeMode				= "SizeMode";
		public const string StretchMargins			= "StretchMargins";
		public const string Image					= "Image";
	}
}
