/*
 * Repositions and resizes a Composite's elements when its bounds change from oldBounds to
 * newBounds. Each visible element with a LayoutAnchor in its Tag keeps its margins to its anchored
 * sides. It stretches when anchored on both sides of an axis, and otherwise scales its size or
 * position by the new-to-old ratio.
 */
using Prodige.Drawing;


namespace LanleFen
{
	/// <summary>
	/// Summary description for LayoutEngine.
	/// </summary>
	public class LayoutEngine
	{
		public void Layout(FRectangle oldBounds, FRectangle newBounds, Composite c)
		{
            // An empty old rectangle gives no size from which to derive margins or ratios, so
            // nothing moves.
            if (oldBounds.IsEmpty)
                return;

			float scaleX = newBounds.Width / oldBounds.Width;
			float scaleY = newBounds.Height / oldBounds.Height;

			foreach(Element e in c.Elements)
			{
				if(((e.Tag) != null) && e.Visible)
				{
                    // Tag is cast directly, so any non-null Tag on a visible element must be a
                    // LayoutAnchor.
                    LayoutAnchor a = (LayoutAnchor)(e.Tag);
                    FRectangle bounds = e.Bounds;

                    FRectangle eNewBounds = e.Bounds;

                    float leftMargin = e.Left - oldBounds.Left;
                    float topMargin = e.Top - oldBounds.Top;            
                    float rightMargin = oldBounds.Right - e.Right;
                    float bottomMargin = oldBounds.Bottom - e.Bottom;            
                                        
					if(a.Left)
					{
						eNewBounds.X = newBounds.X + leftMargin;
						if(a.Right)
						{							
							eNewBounds.Width = newBounds.Width - (rightMargin + leftMargin);
						}
						else
						{
							if(a.ScaleWidth)
								eNewBounds.Width *= scaleX;
						}
					}
					else
					{
						if(a.ScaleWidth)
							eNewBounds.Width *= scaleX;
						if(a.Right)
						{
							// Right-only anchoring keeps the old right margin: with old 0..100,
							// new 0..200 and an element at x 10 with width 20, the result is 200 -
							// 20 - 70 = 110.
							eNewBounds.X = newBounds.Right - eNewBounds.Width - rightMargin;
						}
						else
							eNewBounds.X = newBounds.Left + scaleX * leftMargin;
					}

					if(a.Top)
					{
						eNewBounds.Y = newBounds.Y + topMargin;
						if(a.Bottom)
						{
							eNewBounds.Height = newBounds.Height - (bottomMargin + topMargin);
						}
						else
						{
							if(a.ScaleHeight)
								eNewBounds.Height *= scaleY;
						}
					}
					else
					{
						if(a.ScaleHeight)
							eNewBounds.Height *= scaleY;
						if(a.Bottom)
						{
							eNewBounds.Y = newBounds.Bottom - eNewBounds.Height - bottomMargin;
						}
						else
							eNewBounds.Y = newBounds.Top + scaleY * topMargin;
					}

					e.Bounds = eNewBounds;
				}
			}
		}
	}
}
