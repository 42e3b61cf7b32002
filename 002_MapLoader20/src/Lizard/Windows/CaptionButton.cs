/*
 * Base of the caption buttons: whether a button shows, takes input, and the hit-test code it answers to.
 */
namespace Lizard.Windows {
	public abstract class CaptionButton {
		public bool Visible;
		public bool Enabled;
		public int HitTestCode;
	}
}
