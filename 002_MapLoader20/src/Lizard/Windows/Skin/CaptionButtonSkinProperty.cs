/*
 * Gives the key names used to read a caption button's skin: its key, size, margin, and its normal,
 * active, hover and disabled state entries.
 */
using System.Drawing;

namespace Lizard.Windows.Skin {
	public static class CaptionButtonSkinProperty  {
		public const string Key				= "Key";
		public const string Size			= "Size";
		public const string Margin			= "Margin";

		public const string NormalState		= "NormalState";
		public const string ActiveState		= "ActiveState";
		public const string HoverState		= "HoverState";
		public const string DisabledState	= "DisabledState";
	}
}
