/*
 * Gives the property names a form skin is read by: name, normal state, client-area, icon and title
 * padding, title font and colors, caption button, and the sizing border width and corner offset.
 */
namespace Lizard.Windows.Skin {
	public static class FormSkinProperty {
		public const string Name					= "Name";
		public const string NormalState				= "NormalState";
		public const string ClientAreaPadding		= "ClientAreaPadding";
		public const string IconPadding				= "IconPadding";
		public const string TitlePadding			= "TitlePadding";
		public const string TitleFont				= "TitleFont";
		public const string TitleColor				= "TitleColor";
		public const string TitleShadowColor		= "TitleShadowColor";
		public const string CaptionButton			= "CaptionButton";
		public const string SizingBorderWidth		= "SizingBorderWidth";
		public const string SizingCornerOffset		= "SizingCornerOffset";
	}
}
