/*
 * Declares the handler signature for events that carry ChildPropertyChangedEventArgs.
 */
namespace Lizard.Windows.Skin {
	public delegate void ChildPropertyChangedEventHandler(object sender,ChildPropertyChangedEventArgs args);
}
