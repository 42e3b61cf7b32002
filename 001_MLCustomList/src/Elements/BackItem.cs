namespace MLCustomList.Elements
{
	/// <summary>
	/// The first row of an MLExplorer sub-level; clicking it shows the level above again.
	/// </summary>
	internal class BackItem : MLItemList
	{
		public BackItem(MLItemList parent)
		{
			this._text = "\u25C4 " + (parent != null ? parent._text : "");
		}
	}
}
