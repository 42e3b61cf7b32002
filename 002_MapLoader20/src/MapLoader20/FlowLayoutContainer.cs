/*
 * Lays out child elements of a Picture in one row or column, keeping a SizeInfo entry per element
 * in _cellsSizes alongside Elements. AddElement inserts both at index 0, so the two lists stay
 * index-aligned and the newest element comes first. SetBoundsCore records the new bounds, which
 * GetBoundsCore returns. DoLayout sizes cells from each SizeInfo, while SplitEven gives horizontal
 * cells a fixed 90-unit width and divides vertical height evenly, minus spacing.
 */
using System;
using Prodige.Drawing;
using System.Collections;

namespace MapLoader20
{
    // orizontal or vertical split 

    public class FlowLayoutContainer : Picture
    {
        /// <summary>
        /// Value is clamped to 0 through 100 whichever Type is chosen.
        /// </summary>
        public struct SizeInfo
        {
            public enum TYPE
            {
                Percent,
                Absolute,
            }

            private TYPE _type;
            private float _value;

            public TYPE Type
            {
                get { return _type; }
            }

            public float Value
            {
                get { return _value; }
            }

            private SizeInfo(TYPE type, float value)
            {
                _type = type;
                _value = Math.Min(Math.Max(0f, value), 100f);
            }
        }

        FRectangle _bounds = new FRectangle();
        bool _horizontal;
        float _spacing;
        ArrayList _cellsSizes;

        public float Spacing
        {
            get { return _spacing; }
        }

        public FlowLayoutContainer(float spacing, bool horizontal)
        {
            _spacing = spacing;
            _horizontal = horizontal;
            _cellsSizes = new ArrayList();
        }

        private void SetCellPercent(
            int cellPos, float percent)
        {
            _cellsSizes.Insert(cellPos, percent);
        }

        private void SetCellSize(
            int cellPos, int pixels)
        {
            _cellsSizes.Insert(cellPos, pixels);
        }

        /// <summary>
        /// Both inserts must use the same index, since DoLayout finds an element's size by its
        /// position in Elements.
        /// </summary>
        public void AddElement(Element e, SizeInfo sizeInfo)
        {
            Elements.Insert(0, e);
            _cellsSizes.Insert(0, sizeInfo);
        }

        protected override bool SetBoundsCore(FRectangle newBounds, BoundsChanges changes)
        {
            _bounds = newBounds;
            if (Elements.Count == 0) { return true; }

            return true;
        }

        /// <summary>
        /// Percent cells take Value times the container width and Absolute cells take Value as is;
        /// x advances by the width after the bounds are built, and the last element gets whatever
        /// remains of the width after x.
        /// </summary>
        private void DoLayout(FRectangle newBounds)
        {
            float x = newBounds.Left;
            float y = newBounds.Top;
            float width;
            float height = newBounds.Height;

            foreach (Element e in Elements) {
                SizeInfo sizeInfo = (SizeInfo) _cellsSizes[Elements.IndexOf(e)];
                if (sizeInfo.Type == SizeInfo.TYPE.Percent) {
                    width = sizeInfo.Value * newBounds.Width;
                } else {
                    width = sizeInfo.Value;
                }

                if (Elements.IndexOf(e) == Elements.Count - 1) {
                    width = newBounds.Right - x;
                }

                // If any of the four values is negative, each is raised to zero; non-negative ones
                // are unchanged.
                if (x < 0 || y < 0 || width < 0 || height < 0) {
                    x = Math.Max(0f, x);
                    y = Math.Max(0f, y);
                    width = Math.Max(0f, width);
                    height = Math.Max(0f, height);
                }


                e.Bounds = new FRectangle(x, y, width, height);
                x += width;
            }
        }


        // every cell has the same width
        private void SplitEven(FRectangle newBounds)
        {
            float x = newBounds.Left;
            float y = newBounds.Top;

            float width;
            float height;


            if (_horizontal) {
                width = 90;
                height = newBounds.Height;
            } else {
                width = newBounds.Width;
                // E.g. height 100, spacing 5 and three elements: each gets (100 - 10) / 3 = 30,
                // placed at y offsets 0, 35 and 70 from the top.
                height = (newBounds.Height - Spacing * (Elements.Count - 1))
                / Elements.Count;
            }

            foreach (Element e in Elements) {
                // A TopButton is placed by its Index, 90 units per slot, overriding the running x.
                UIElements.TopButton topbut = e as UIElements.TopButton;
                if (topbut != null) {
                    x = topbut.Index * 90;
                }

                if (x < 0 || y < 0 || width < 0 || height < 0) {
                    x = Math.Max(0f, x);
                    y = Math.Max(0f, y);
                    width = Math.Max(0f, width);
                    height = Math.Max(0f, height);
                }

                e.Bounds = new FRectangle(x, y, width, height);

                if (_horizontal) {
                    x += 90;
                } else {
                    y += height + Spacing;
                }
            }
        }

        protected override FRectangle GetBoundsCore() { return _bounds; }
    }
}
