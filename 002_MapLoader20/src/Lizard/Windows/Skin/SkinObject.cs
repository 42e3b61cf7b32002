/*
 * Base of the skin parts that a ChildPropertyChangedEventArgs names as the changed sub-object.
 */
namespace Lizard.Windows.Skin {
	public class SkinObject {
	}
}
