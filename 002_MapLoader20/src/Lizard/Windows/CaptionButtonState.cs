/*
 * Lists the states a caption button can be drawn in: normal, pressed or hovered.
 */
namespace Lizard.Windows {
	public enum CaptionButtonState { Normal, Pressed, Over }
}
