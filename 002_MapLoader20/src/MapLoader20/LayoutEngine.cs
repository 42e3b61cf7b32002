/*
 * Moves and resizes a composite's drawn elements and a canvas's child controls when their
 * container goes from old bounds to new bounds. Each item opts in by carrying a LayoutAnchor in
 * its Tag; items whose Tag is null are skipped. For each item, the engine measures its distance
 * from the old container edges, then rebuilds its position and size horizontally and vertically,
 * each axis on its own. An edge with an anchor keeps its distance to that container edge. An axis
 * with no anchor is scaled by the ratio of new to old size. Both methods apply the same rules, but
 * only Layout clamps negative results to zero.
 */
using System;
using System.Reflection;
using Prodige.Drawing;
using System.Windows.Forms;

namespace MapLoader20 {
    
    /// <summary>
    /// Immutable anchoring rules for one element: which container edges it keeps a fixed distance
    /// to, and whether it scales proportionally along an axis.
    /// </summary>
    public class LayoutAnchor {
        private bool _left;
        private bool _top;
        private bool _right;
        private bool _bottom;
        private bool _scaleWidth;
        private bool _scaleHeight;

        public bool Left { get { return _left; } }
        public bool Top { get { return _top; } }
        public bool Right { get { return _right; } }
        public bool Bottom { get { return _bottom; } }
        public bool ScaleWidth { get { return _scaleWidth; } }
        public bool ScaleHeight { get { return _scaleHeight; } }

        public LayoutAnchor(bool left, bool top, bool right, bool bottom) {
            _left = left;
            _top = top;
            _right = right;
            _bottom = bottom;
        }

        /// <summary>
        /// Scaling may be combined with at most one anchor on the same axis, because an item pinned
        /// to both edges already gets its size from the two offsets; asking for both on one axis
        /// throws.
        /// </summary>
        public LayoutAnchor(bool left, bool top, bool right, bool bottom, bool scaleWidth, bool scaleHeight) {
            _left = left;
            _top = top;
            _right = right;
            _bottom = bottom;

            if (scaleWidth) {
                if (!_left || !_right) {
                    _scaleWidth = true;
                }
                else {
                    throw new Exception("Invalid input layout parameters");
                }
            }
            if (scaleHeight) {
                if (!_top || !_bottom) {
                    _scaleHeight = true;
                }
                else {
                    throw new Exception("Invalid input layout parameters");
                }
            }
        }

    }

    public class LayoutEngine {
        /// <summary>
        /// Does nothing when the old bounds are empty, since the ratios below would divide by an
        /// empty size; newBounds and oldBounds must be in the same coordinate space as the
        /// elements.
        /// </summary>
        public void Layout(FRectangle oldBounds, FRectangle newBounds, Composite c) {
            if (oldBounds.IsEmpty) {
                return;
            }

            // Example: old width 100 and new width 200 give widthRatio 2.
            float widthRatio = newBounds.Width / oldBounds.Width;
            float heightRatio = newBounds.Height / oldBounds.Height;

            foreach (Element e in c.Elements) {
                if (e.Tag == null) {
                    continue;
                }
                // A non-null Tag must be a LayoutAnchor, otherwise this cast throws.
                LayoutAnchor anchor = (LayoutAnchor) e.Tag;
                FRectangle newEleBounds = e.Bounds;

                //calculate the relative distance from the unmoved corners
                float leftOffset = e.Left - oldBounds.Left;
                float topOffset = e.Top - oldBounds.Top;
                float rightOffset = oldBounds.Right - e.Right;
                // Offsets are distances from each old container edge; anchored edges keep exactly
                // these distances in the new bounds.
                float bottomOffset = oldBounds.Bottom - e.Bottom;

                //layout control horizontally
                if (anchor.Left) {
                    newEleBounds.X = newBounds.X + leftOffset;
                    if (anchor.Right) {
                        // Anchored on both sides, the width stretches to fill the space between
                        // the two kept offsets.
                        newEleBounds.Width = newBounds.Width - rightOffset - leftOffset;
                    }
                    else if (anchor.ScaleWidth) {
                        newEleBounds.Width *= widthRatio;
                    }
                } else {
                    // Width is scaled before X is computed, because a right-anchored position
                    // depends on the new width.
                    if (anchor.ScaleWidth) {
                        newEleBounds.Width *= widthRatio;
                    }
                    if (anchor.Right) {
                        // Example: old 0..100, new 0..200, element at 10 with width 20:
                        // rightOffset is 70, so X becomes 200 - 20 - 70 = 110.
                        newEleBounds.X = newBounds.Right - newEleBounds.Width - rightOffset;
                    }
                    else {
                        // With no horizontal anchor, the left offset is scaled: in the same
                        // example X becomes 0 + 2 * 10 = 20.
                        newEleBounds.X = newBounds.Left + widthRatio * leftOffset;
                    }
                }

                if (anchor.Top) {
                    newEleBounds.Y = newBounds.Y + topOffset;
                    if (anchor.Bottom) {
                        newEleBounds.Height = newBounds.Height - bottomOffset - topOffset;
                    }
                    else if (anchor.ScaleHeight) {
                        newEleBounds.Height *= heightRatio;
                    }
                } else {
                    if (anchor.ScaleHeight) {
                        newEleBounds.Height *= heightRatio;
                    }
                    if (anchor.Bottom) {
                        newEleBounds.Y = newBounds.Bottom - newEleBounds.Height - bottomOffset;
                    }
                    else {
                        newEleBounds.Y = newBounds.Top + heightRatio * topOffset;
                    }
                }
                // If any coordinate or size has gone negative, for example when the container
                // shrinks below the sum of the kept offsets, all four values are clamped to zero
                // or more.
                if (newEleBounds.Left < 0 || newEleBounds.Top < 0 || newEleBounds.Width < 0 || newEleBounds.Height < 0) {
                    newEleBounds.X = Math.Max(0, newEleBounds.X);
                    newEleBounds.Y = Math.Max(0, newEleBounds.Y);
                    newEleBounds.Width = Math.Max(0, newEleBounds.Width);
                    newEleBounds.Height = Math.Max(0, newEleBounds.Height);
                }
                // The computed rectangle is written back through the Bounds setter so that the
                // element takes the new geometry.
                e.Bounds = newEleBounds;
            }
        }

        /// <summary>
        /// Same anchoring rules as Layout, applied to the Windows Forms controls hosted on the
        /// canvas; a null canvas or empty old bounds leave everything unchanged.
        /// </summary>
        public void LayoutControls(FRectangle oldBounds, FRectangle newBounds, Canvas canvas) {
            if (null == canvas) {
                return;
            }
            if (oldBounds.IsEmpty) {
                return;
            }

            float widthRatio = newBounds.Width / oldBounds.Width;
            float heightRatio = newBounds.Height / oldBounds.Height;

            foreach (Control c in canvas.Controls) 
            {
                Program.Log_Verbose(MethodBase.GetCurrentMethod(), "layout {0} Parent={1} Client={2}", c, c.Parent, canvas);
                // Hidden controls and controls with no Tag are left alone; a non-null Tag must be
                // a LayoutAnchor.
                if (c.Tag != null && c.Visible) {
                    LayoutAnchor anchor = (LayoutAnchor) c.Tag;
                    FRectangle newEleBounds = new FRectangle(c.Bounds);

                    //calculate the relative distance from the unmoved corners
                    float leftOffset = c.Left - oldBounds.Left;
                    float topOffset = c.Top - oldBounds.Top;
                    float rightOffset = oldBounds.Right - c.Right;
                    float bottomOffset = oldBounds.Bottom - c.Bottom;

                    //layout control horizontally
                    if (anchor.Left) {
                        newEleBounds.X = newBounds.X + leftOffset;
                        if (anchor.Right) {
                            newEleBounds.Width = newBounds.Width - rightOffset - leftOffset;
                        }
                        else if (anchor.ScaleWidth) {
                            newEleBounds.Width *= widthRatio;
                        }
                    }
                    else {
                        if (anchor.ScaleWidth) {
                            newEleBounds.Width *= widthRatio;
                        }
                        if (anchor.Right) {
                            newEleBounds.X = newBounds.Right - newEleBounds.Width - rightOffset;
                        }
                        else {
                            newEleBounds.X = newBounds.Left + widthRatio * leftOffset;
                        }
                    }

                    if (anchor.Top) {
                        newEleBounds.Y = newBounds.Y + topOffset;
                        if (anchor.Bottom) {
                            newEleBounds.Height = newBounds.Height - bottomOffset - topOffset;
                        }
                        else if (anchor.ScaleHeight) {
                            newEleBounds.Height *= heightRatio;
                        }
                    }
                    else {
                        if (anchor.ScaleHeight) {
                            newEleBounds.Height *= heightRatio;
                        }
                        if (anchor.Bottom) {
                            newEleBounds.Y = newBounds.Bottom - newEleBounds.Height - bottomOffset;
                        }
                        else {
                            newEleBounds.Y = newBounds.Top + heightRatio * topOffset;
                        }
                    }
                    // Float results are cast to int, which truncates (10.7 becomes 10), and this
                    // path has no clamp, so negative positions or sizes are passed through to the
                    // control.
                    c.Bounds = new System.Drawing.Rectangle((int)newEleBounds.Left, (int)newEleBounds.Top, (int)newEleBounds.Width, (int)newEleBounds.Height);
                }
            }
        }
    }
}
