namespace MLCustomList
{
	/// <summary>
	/// One row of an MLCustomList or MLExplorer. _tag keeps the caller's object.
	/// </summary>
	public class MLItemList
	{
		public bool _showIcon;
		public bool _hasSubItems;
		public string _text;
		public object _tag;

		public override string ToString()
		{
			return this._text;
		}
	}
}
