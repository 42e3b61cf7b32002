/*
 * Extends the standard property-changed event arguments with a SkinObject reference, supplied once
 * through the constructor and readable afterwards only through SubObject.
 */
namespace Lizard.Windows.Skin
{
    public class ChildPropertyChangedEventArgs : System.ComponentModel.PropertyChangedEventArgs
    {
        private SkinObject _subObject;

        public ChildPropertyChangedEventArgs(SkinObject subObject, string propertyName)
            : base(propertyName)
        {
            _subObject = subObject;
        }

        public SkinObject SubObject
        {
            get { return _subObject; }
        }
    }

    public delegate void ChildPropertyChangedEventHandler(object sender,ChildPropertyChangedEventArgs args);
}
