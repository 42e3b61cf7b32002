/*
 * A page on a Prodige.Drawing canvas that can carry ordinary Windows Forms controls. Subclasses
 * fill _pageControls, and setting ControlVisible lays them out with SetControlBounds and adds them
 * to the Canvas's Controls, or removes them. Bounds changes go through a LayoutBuilder, and the
 * controls are laid out again only when it reports an actual change.
 */
using System.Collections.Generic;
using Prodige.Drawing;
using FRectangle = Prodige.Drawing.FRectangle;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;


namespace MapLoader20.UIElements
{
    public class Page_ML : Picture
	{
        /// <summary>
        /// Only records the color; this class does not draw with it.
        /// </summary>
        public virtual void SetBgColor(Color color)
        {
            _bg_color = color;
        }

        public int Id
        {
            get { return _id; }
        }

        public PAGE_TYPE PageType
        {
            get { return _page_type; }
        }

        protected List<Control> _pageControls;
        private bool _controlVisible = false;
        private int _id = 0;
        private PAGE_TYPE _page_type = PAGE_TYPE.PAGE_DOWNLOAD;
        private LayoutBuilder _layoutBuilder;
        private Color _bg_color;

        /// <summary>
        /// A page built this way has id 0 and type PAGE_DOWNLOAD.
        /// </summary>
        public Page_ML()
        {
            _id = 0;
            _pageControls = new List<Control>();
            InitializeComponent();
            _layoutBuilder = new LayoutBuilder(this);
        }

        public Page_ML(PAGE_TYPE page_type, int id)
        {
            _id = id;
            _pageControls = new List<Control>();
            _page_type = page_type;

            InitializeComponent();
            _layoutBuilder = new LayoutBuilder(this);
        }

        /// <summary>
        /// Hiding first removes the controls from the canvas before they are disposed. When the
        /// controls are already hidden, the setter does nothing and needs no canvas.
        /// </summary>
        public override void Dispose()
        {
            this.ControlVisible = false;
            foreach (Control control in _pageControls)
            {
                control.Dispose();
            }

            base.Dispose();
        }

        /// <summary>
        /// Hook for subclasses to position their controls. It is called just before the controls
        /// are added and after each bounds change that the LayoutBuilder accepts.
        /// </summary>
        protected virtual void SetControlBounds()
        {
        }

        public virtual void OnActivate()
        {

        }

        protected override FRectangle GetBoundsCore()
        {
            // Falls back to the base bounds while the LayoutBuilder holds none.
            return _layoutBuilder.Bounds.IsEmpty ? base.GetBoundsCore() : _layoutBuilder.Bounds;
        }

        public void SetNewBounds(FRectangle newBounds)
        {
            this.SetBoundsCore(newBounds, BoundsChanges.ANY_CHANGES);
        }

        /// <summary>
        /// The return value is the LayoutBuilder's decision; controls are repositioned only when it
        /// reports a change.
        /// </summary>
        protected override bool SetBoundsCore(FRectangle newBounds, BoundsChanges changes)
        {
            bool bounds_changed = _layoutBuilder.SetBoundsCore(newBounds, changes);

            if (bounds_changed)
            {
                this.SetControlBounds();
            }

            return bounds_changed;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ControlVisible
        {
            get { return _controlVisible; }
            set
            {
                // Setting the current value does nothing, so controls are never added twice.
                if (_controlVisible != value)
                {
                    if (value)
                    {
                        Canvas c = this.GetCanvas();
                        // Showing or hiding both require the page to be attached to a Canvas.
                        Check.Operation(c != null, "Not connected to a Canvas.");

                        // Controls are positioned before they are added, so they first appear at
                        // their final place.
                        SetControlBounds();

                        foreach (Control control in _pageControls)
                        {
                            c.Controls.Add(control);
                        }
                    }
                    else
                    {
                        Canvas c = this.GetCanvas();
                        Check.Operation(c != null, "Not connected to a Canvas.");

                        foreach (Control control in _pageControls)
                        {
                            c.Controls.Remove(control);
                        }
                    }

                    // The flag changes only after every control has been added or removed.
                    _controlVisible = value;
                }
            }
        }

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        public enum PAGE_TYPE
        {
            PAGE_DOWNLOAD = 0,
            PAGE_SHOP = 1,
        }
    }
}
