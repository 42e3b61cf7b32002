/*
 * Runs LayoutEngine over a Composite's elements when new bounds arrive, then keeps those bounds
 * for the client to report.
 */
using Prodige.Drawing;

namespace LanleFen
{
	/// <summary>
	/// Summary description for LayoutBuilder.
	/// </summary>
	public class LayoutBuilder
	{
		private FRectangle _bounds;
        private Composite _client;

        public FRectangle Bounds
		{
			get
			{
				return _bounds;
			}
		}

		public LayoutBuilder(Composite client)
		{
			_client = client;
		}

		public bool SetBoundsCore(FRectangle newBounds, BoundsChanges changes)
		{
			LayoutEngine layoutEngine = new LayoutEngine();

			// This runs before _bounds is replaced, so a client whose Bounds come from this
			// builder still reports the previous rectangle as the old bounds.
			layoutEngine.Layout(this._client.Bounds, newBounds, _client);			
			
			_bounds = newBounds;

			return true;
		}
	}
}
