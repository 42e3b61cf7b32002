/*
 * Lays out a Picture's child elements whenever its bounds are set, and stores those bounds for
 * GetBoundsCore to return. SetBoundsCore picks one of two paths. When every element has a matching
 * entry in _cellsSizes, DoLayout places the cells left to right using each SizeInfo. Otherwise
 * SplitEven places them at fixed steps. AddElement inserts into Elements and _cellsSizes at index
 * 0 together, so the two lists stay aligned and the newest element comes first.
 */
using System;
using Prodige.Drawing;
using System.Collections;
using LanleFen.UIElements;


namespace LanleFen
{
    public class FlowLayoutContainer :Picture
    {
        private FRectangle _bounds;
        private bool _horizontal;
        private float _spacing;
        /// <summary>
        /// Per-cell size entries, indexed like Elements; DoLayout casts each entry to SizeInfo.
        /// </summary>
        private ArrayList _cellsSizes;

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


        private void SetCellPercent(int cellPos, float percent)
        {
            _cellsSizes.Insert(cellPos, percent);
        }
        private void SetCellSize(int cellPos, int pixels)
        {
            _cellsSizes.Insert(cellPos, pixels);
        }

        public struct SizeInfo
        {
            public enum TYPE
            {
                Percent,Absolute
            }

            private TYPE _type;
            private float _value;

            public TYPE Type
            {
                get
                {
                    return _type;
                }
            }

            public float Value
            {
                get
                {
                    return _value;
                }
            }

            private SizeInfo(TYPE type, float value)
            {
                _type = type;
                // Value is clamped to 0..100, so -5 becomes 0 and 250 becomes 100.
                _value = Math.Min(Math.Max(0, value), 100);
            }
        

        }

        public void AddElement(Element e, SizeInfo sizeInfo)
        {
            Elements.Insert(0, e);
            // Inserted at the same index as the element, so position i in both lists describes the
            // same cell.
            _cellsSizes.Insert(0, sizeInfo);
        }

        protected override bool SetBoundsCore(FRectangle newBounds, BoundsChanges changes)
        {            
            _bounds = newBounds;
            if (Elements.Count == 0)
                return true ;
            // Any count mismatch, including elements added to Elements directly, falls back to
            // SplitEven.
            if (_cellsSizes.Count != Elements.Count)
                // all cells look equally-sized
                SplitEven(newBounds);
            else
                DoLayout(newBounds);
        
            return true;
        }

        private void DoLayout(FRectangle newBounds)
        {
            float posX = newBounds.Left, posY = newBounds.Top, width, height = newBounds.Height, totalWidth = 0;

            FlowLayoutContainer.SizeInfo si;
            foreach (Element b in Elements)
            {
                si = ((SizeInfo)_cellsSizes[Elements.IndexOf(b)]);
                if (si.Type == SizeInfo.TYPE.Percent)
                    width = si.Value * newBounds.Width;
                else
                    width = si.Value;

                totalWidth += width;
                // The last cell is stretched to the right edge: with Left 10, Width 200 and
                // absolute sizes 50 and 30, the second cell gets x 60 and width 210 - 60 = 150.
                if (Elements.IndexOf(b) == Elements.Count - 1)
                    width = newBounds.Right - posX;
                b.Bounds = new FRectangle(posX, posY, width, height);
                posX += width;
            }

        }


        private void SplitEven(FRectangle newBounds)
        {
            float posX = newBounds.Left, posY = newBounds.Top, width, height;

            if (_horizontal)
            {
                width = 0;
                height = newBounds.Height; 

            }
            else
            {
                width = newBounds.Width; 
                // Vertical cells share the height left after the gaps: height 100, spacing 5 and 3
                // elements give (100 - 10) / 3 = 30, at y offsets 0, 35 and 70 from Top.
                height = (newBounds.Height - Spacing * (Elements.Count - 1)) / Elements.Count;
            }

            foreach (Element b in Elements)
            {
                    TopButton btn;
                    btn = b as TopButton;
                if( btn!=null)
                {
                    // A TopButton is placed by its Index at multiples of 90, replacing the running
                    // posX.
                    posX =  (float)(btn.Index()) *90u ;
                }
                b.Bounds = new FRectangle(posX, posY, width, height);
                if (_horizontal)
                {
                    posX += 90;
                }
                else
                    posY += height + Spacing;
            }
        }



        protected override FRectangle GetBoundsCore()
        {
            return _bounds;
        }

    }
}
