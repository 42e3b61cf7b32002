/*
 * Records which container sides an element keeps a fixed margin to, and whether its width or
 * height scales with the container; LayoutEngine reads it from the element's Tag.
 */
using System;

namespace LanleFen
{
	/// <summary>
	/// Summary description for LayoutAnchor.
	/// </summary>
	public class LayoutAnchor
	{
		private bool _left;
		private bool _top;
		private bool _right;
		private bool _bottom;

		private bool _scaleWidth = false;
		private bool _scaleHeight = false;

		public bool Left
		{
			get { return _left;}
		}

		public bool Top
		{
			get { return _top;}
		}

		public bool Right
		{
			get { return _right;}
		}

		public bool Bottom
		{
			get { return _bottom;}
		}

		public bool ScaleWidth
		{
			get { return _scaleWidth;}
		}

		public bool ScaleHeight
		{
			get { return _scaleHeight;}
		}

		public LayoutAnchor(bool left, bool top, bool right, bool bottom)
		{
			_left = left;
			_top = top;
			_right = right;
			_bottom = bottom;
		}

		public LayoutAnchor(bool left, bool top, bool right, bool bottom, bool scaleWidth, bool scaleHeight)
		{
			_left = left;
			_top = top;
			_right = right;
			_bottom = bottom;

			// Scaling an axis is accepted only when that axis is not anchored on both sides,
			// because two anchors already fix the size; otherwise the constructor throws.
			if(scaleWidth)
			{
				if(!(_left && _right))
					_scaleWidth = true;
				else
					throw new System.Exception("Invalid input layout parameters");
			}

			if(scaleHeight)
			{
				if(!(_top && _bottom))
					_scaleHeight = true;
				else
					throw new System.Exception("Invalid input layout parameters");
			}
		}
	}
}
