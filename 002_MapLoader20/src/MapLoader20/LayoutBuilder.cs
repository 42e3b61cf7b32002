/*
 * Lays out a Composite client into new bounds through a fresh LayoutEngine and records those
 * bounds for the Bounds property. The two overloads differ in how they handle the canvas.
 */
using Prodige.Drawing;
using Prodige.Drawing.Uml;
using System.Reflection;

namespace MapLoader20
{
    public class LayoutBuilder
    {
        private FRectangle _bounds = new FRectangle();
        private Composite _client;

        public FRectangle Bounds {
            get { return _bounds; }
        }


        public LayoutBuilder(Composite client)
        {
            _client = client;
        }


        /// <summary>
        /// Brackets the layout with SuspendLayout and ResumeLayout on the client's own canvas; with
        /// no canvas, the layout runs unbracketed.
        /// </summary>
        public bool SetBoundsCore(FRectangle newBounds, BoundsChanges changes)
        {
            Canvas canvas = _client.GetCanvas();

            // SUSPEND CANVAS LAYOUT
            if (canvas != null) { canvas.SuspendLayout(); }

            Program.Log_Verbose(MethodBase.GetCurrentMethod(), " ({0}) {1}", _client, newBounds);

            LayoutEngine layoutEngine = new LayoutEngine();

            layoutEngine.Layout(_client.Bounds, newBounds,
                _client);


            _bounds = newBounds;

            // RESUME CANVAS LAYOUT
            if (canvas != null) { canvas.ResumeLayout(); }

            return true;
        }

   
        /// <summary>
        /// Uses the caller's canvas without suspending it and, when it is not null, also lays out
        /// its controls after the elements; _bounds is updated only after both passes.
        /// </summary>
        public bool SetBoundsCore(FRectangle newBounds, BoundsChanges changes, Canvas canvas)
        {
            Program.Log_Verbose(MethodBase.GetCurrentMethod(), " ({0}) {1}", _client, newBounds);

            LayoutEngine layoutEngine = new LayoutEngine();

            layoutEngine.Layout(_client.Bounds, newBounds,
                _client);

            if (canvas != null) {
                layoutEngine.LayoutControls(_client.Bounds, newBounds, canvas);
            }

            _bounds = newBounds;

            return true;
        }
        
    }
}
