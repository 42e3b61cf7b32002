/*
 * Defines two event-argument types for a window's non-client area. The mouse type extends the
 * standard MouseEventArgs with a hit-test code that can be changed and a Handled flag, so a
 * handler can read where the pointer is and mark the event as consumed. The paint type bundles the
 * Graphics, the window bounds and the clip region for one paint pass and exposes them read-only.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Lizard.Windows
{
	//! \brief Event args for mouse events when displayed window has non client area. 
	/*! 
		This class supports MouseEventArgs events very much same manner as MouseEventArgs class does. Main difference 
		between these two classes is that implementation of this class supports HitTest.
	*/
    [System.Diagnostics.DebuggerStepThrough()]public class NonClientMouseEventArgs : System.Windows.Forms.MouseEventArgs
    {
        private int _hitTest;
		/// <summary>
		/// Starts false, and only the Handled setter changes it; nothing in this class reads it.
		/// </summary>
		private bool _handled;

		//! Constructor
		/*! \param button Button status. \see MouseEventArgs
			\param clicks Click count. \see MouseEventArgs
			\param x X coordinate.
			\param y Y coordinate.
			\param delta Mouse wheel delta. \see MouseEventArgs
			\param hitTest Hit test status. \see HitTest
		*/
        public NonClientMouseEventArgs(MouseButtons button, int clicks, int x, int y, int delta, int hitTest) : base(button, clicks, x, y, delta)
        {
            // Handled is not a constructor argument, so every new instance begins unhandled.
            _hitTest = hitTest;
        }

		//! This property defines the current hit test status.
        public int HitTest
        {
            get
            {
                return _hitTest;
            }
            set
            {
                // Unlike the inherited button, position and delta, the hit-test code can be
                // changed after construction.
                _hitTest = value;
            }
        }

		//! Defines whether the event has been handled or not.
		public bool Handled
		{
			get { return _handled; }
			set { _handled = value; }
		}
    }

	//! Event arguments for paint events on non client area.
	[System.Diagnostics.DebuggerStepThrough()]
	public class NonClientPaintEventArgs : EventArgs
	{
		private Graphics _graphics;
		private Rectangle _bounds;
		private Region _clipRegion;

		//! Constructor
		/*!	\param g Reference to Graphics device. \see System.Drawing.Graphics
			\param bounds Bounds of the window.
			\param clipRegion Window clipping region. \see Region
		*/
		public NonClientPaintEventArgs(Graphics g, Rectangle bounds, Region clipRegion)
		{
			_graphics = g;
			_bounds = bounds;
			// The references are only stored, never copied or disposed, so the creator keeps
			// ownership of the Graphics and Region.
			_clipRegion = clipRegion;
		}
		
		//! Property defining the windows bounds.
		public Rectangle Bounds
		{
			get{ return _bounds; }
		}

		//! Property defining the window clipping region.
		public Region ClipRegion
		{
			get{ return _clipRegion; }
		}

		//! Property defining Grpahics device.
		public Graphics Graphics
		{
			get { return _graphics; }
		}
	}
}
