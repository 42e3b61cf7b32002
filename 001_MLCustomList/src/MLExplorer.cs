using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MLCustomList.Elements;

namespace MLCustomList
{
	/// <summary>
	/// A drill-down list: StartList shows a first level; AppendCustomList replaces it with the next
	/// level, headed by a back row that shows the level above again, with its clicked row
	/// selected. The rows are drawn by an inner MLCustomList, which takes this control's colours,
	/// images and borders.
	/// </summary>
	public class MLExplorer : Control
	{
		private MLCustomList _list = new MLCustomList(null);
		private Stack<KeyValuePair<object[], int>> _levels = new Stack<KeyValuePair<object[], int>>();
		private EventHandler _iconClick;
		private EventHandler _itemClick;

		public MLExplorer(FontFamily fontFamily)
		{
			if (fontFamily != null)
				this.Font = new Font(fontFamily, 9f);
			this._list.BorderStyle = BorderStyle.None;
			this._list.IntegralHeight = false;
			this._list.Dock = DockStyle.Fill;
			this._list.IconClickEventHandler = delegate(object sender, EventArgs e)
			{
				if (this._iconClick != null && this.SelectedItem() != null)
					this._iconClick(this, e);
			};
			this._list.ItemClickEventHandler = delegate(object sender, EventArgs e)
			{
				if (this._list.SelectedItem is BackItem)
					this.Back();
				else if (this._itemClick != null)
					this._itemClick(this, e);
			};
			this.Controls.Add(this._list);
		}

		public Color FirstLineColor { get { return this._list.FirstLineColor; } set { this._list.FirstLineColor = value; } }
		public Color SelectedColor { get { return this._list.SelectedColor; } set { this._list.SelectedColor = value; } }
		public Color SelectedColor2 { get { return this._list.SelectedColor2; } set { this._list.SelectedColor2 = value; } }
		public Color SelectedDefocusColor { get { return this._list.SelectedDefocusColor; } set { this._list.SelectedDefocusColor = value; } }
		public Color SelectedTextColor { get { return this._list.SelectedTextColor; } set { this._list.SelectedTextColor = value; } }
		public int IconBorderSize { get { return this._list.IconBorderSize; } set { this._list.IconBorderSize = value; } }
		public int LeftBorderSize { get { return this._list.LeftBorderSize; } set { this._list.LeftBorderSize = value; } }
		public int ItemHeight { get { return this._list.ItemHeight; } set { this._list.ItemHeight = value; } }
		public Image IconDefault { get { return this._list.IconDefault; } set { this._list.IconDefault = value; } }
		public Image IconMouseDown { get { return this._list.IconMouseDown; } set { this._list.IconMouseDown = value; } }
		public Image IconMouseOver { get { return this._list.IconMouseOver; } set { this._list.IconMouseOver = value; } }
		public Image IconSubRegions { get { return this._list.IconSubRegions; } set { this._list.IconSubRegions = value; } }

		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged(e);
			this._list.BackColor = this.BackColor;
		}

		protected override void OnForeColorChanged(EventArgs e)
		{
			base.OnForeColorChanged(e);
			this._list.ForeColor = this.ForeColor;
		}

		/// <summary>
		/// Shows items as the first level; the handlers run on a row's icon or on the row.
		/// </summary>
		public void StartList(MLItemList[] items, EventHandler iconClick, EventHandler itemClick, object unused)
		{
			this._iconClick = iconClick;
			this._itemClick = itemClick;
			this._levels.Clear();
			this.ShowLevel(items ?? new MLItemList[0], -1);
		}

		/// <summary>
		/// Shows items as the level below the current one; null or no items keep the current level.
		/// </summary>
		public void AppendCustomList(MLItemList[] items, object unused)
		{
			if (items == null || items.Length == 0)
				return;
			object[] current = new object[this._list.Items.Count];
			this._list.Items.CopyTo(current, 0);
			this._levels.Push(new KeyValuePair<object[], int>(current, this._list.SelectedIndex));
			object[] level = new object[items.Length + 1];
			level[0] = new BackItem(this.SelectedItem());
			items.CopyTo(level, 1);
			this.ShowLevel(level, -1);
		}

		private void Back()
		{
			KeyValuePair<object[], int> level = this._levels.Pop();
			this.ShowLevel(level.Key, level.Value);
		}

		private void ShowLevel(object[] items, int selected)
		{
			this._list.BeginUpdate();
			this._list.Items.Clear();
			this._list.Items.AddRange(items);
			this._list.SelectedIndex = selected;
			this._list.EndUpdate();
		}

		/// <summary>
		/// The selected row, or null when none or the back row is selected.
		/// </summary>
		public MLItemList SelectedItem()
		{
			MLItemList item = this._list.SelectedItem as MLItemList;
			return item is BackItem ? null : item;
		}
	}
}
