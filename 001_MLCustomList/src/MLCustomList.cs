/*
 * Replaces the ListBox item collection through CreateItemCollection, so that Add, RemoveAt and
 * Clear on Items notify UpdateStatushandlerList. The mouse handlers keep three hover and press
 * fields, which OnDrawItem reads to choose each row's icon image. IconBounds gives the same square
 * to drawing and to hit testing, so a click lands exactly on the drawn icon.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MLCustomList
{
	/// <summary>
	/// Owner-drawn list of MLItemList rows: alternate row colours, a gradient selection, an icon at
	/// the right of each row that shows one, and a sub-regions mark left of it. Clicking a row
	/// selects it, then raises IconClickEventHandler when the click hit the icon, otherwise
	/// ItemClickEventHandler. Adding or removing items through Items raises every handler in
	/// UpdateStatushandlerList.
	/// </summary>
	public class MLCustomList : ListBox
	{
		public Color FirstLineColor;
		public Color SelectedColor = SystemColors.Highlight;
		public Color SelectedColor2;
		public Color SelectedDefocusColor = SystemColors.Highlight;
		public Color SelectedTextColor;
		public int IconBorderSize;
		public int LeftBorderSize;
		public Image IconDefault;
		public Image IconMouseDown;
		public Image IconMouseOver;
		public Image IconSubRegions;
		public EventHandler IconClickEventHandler;
		public EventHandler ItemClickEventHandler;
		public List<EventHandler> UpdateStatushandlerList = new List<EventHandler>();

		/// <summary>
		/// The value -1 means the pointer is over no row.
		/// </summary>
		private int _overIndex = -1;
		private bool _overIcon;
		/// <summary>
		/// Any button press sets this field, and OnMouseUp clears it. OnDrawItem uses it only for
		/// the hovered icon.
		/// </summary>
		private bool _down;

		public MLCustomList(FontFamily fontFamily)
		{
			// With OwnerDrawFixed, every row is ItemHeight tall and is painted only by OnDrawItem.
			this.DrawMode = DrawMode.OwnerDrawFixed;
			if (fontFamily != null)
				this.Font = new Font(fontFamily, 9f);
		}

		/// <summary>
		/// This hides the base Items. Only calls made through this type reach the notifying Add,
		/// RemoveAt and Clear. AddRange, Insert, Remove and calls through an ObjectCollection
		/// reference do not notify.
		/// </summary>
		public new ItemCollection Items
		{
			get { return (ItemCollection)base.Items; }
		}

		protected override ObjectCollection CreateItemCollection()
		{
			return new ItemCollection(this);
		}

		internal void UpdateStatus()
		{
			// The loop walks a copy, so a handler can add or remove handlers while it runs.
			foreach (EventHandler handler in this.UpdateStatushandlerList.ToArray())
				handler(this, EventArgs.Empty);
		}

		/// <summary>
		/// The icon square at the right end of a row, IconBorderSize in from the edge.
		/// </summary>
		internal Rectangle IconBounds(Rectangle row)
		{
			// Example: a row 20 high whose right edge is at 200, with IconBorderSize 4, gives an
			// 18×18 square at x 178, one pixel below the row's top.
			int side = row.Height - 2;
			return new Rectangle(row.Right - this.IconBorderSize - side, row.Top + 1, side, side);
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			// The list can ask to draw index -1, for example for the focus rectangle of an empty
			// list.
			if (e.Index < 0 || e.Index >= base.Items.Count)
				return;
			MLItemList item = base.Items[e.Index] as MLItemList;
			Rectangle row = e.Bounds;
			bool selected = (e.State & DrawItemState.Selected) != 0;
			// Rows 0, 2, 4 and so on take FirstLineColor when it is set. Odd rows take BackColor,
			// as do all rows when FirstLineColor is empty.
			Color back = (e.Index % 2 == 0 && !this.FirstLineColor.IsEmpty) ? this.FirstLineColor : this.BackColor;
			if (selected)
			{
				Color c1 = this.Focused ? this.SelectedColor : this.SelectedDefocusColor;
				Color c2 = this.SelectedColor2.IsEmpty ? c1 : this.SelectedColor2;
				// LinearGradientBrush rejects a zero-sized rectangle, so the width is kept at
				// least 1.
				using (Brush b = new LinearGradientBrush(new Rectangle(row.X, row.Y - 1, Math.Max(row.Width, 1), row.Height + 2), c1, c2, LinearGradientMode.Vertical))
					e.Graphics.FillRectangle(b, row);
			}
			else
			{
				using (Brush b = new SolidBrush(back))
					e.Graphics.FillRectangle(b, row);
			}
			// A row that is not an MLItemList gets only its background.
			if (item == null)
				return;

			Rectangle icon = this.IconBounds(row);
			int textRight = row.Right;
			if (item._showIcon)
			{
				Image image = this.IconDefault;
				// When the hover or press image is null, IconDefault is used.
				if (e.Index == this._overIndex && this._overIcon)
					image = (this._down ? this.IconMouseDown : this.IconMouseOver) ?? image;
				DrawCentered(e.Graphics, image, icon);
				textRight = icon.Left;
			}
			if (item._hasSubItems && this.IconSubRegions != null)
			{
				// Example: with the icon shown at x 178 and 18 wide, the mark covers x 160 to 177.
				// Without the icon, the mark covers the row's last 18 pixels, ignoring
				// IconBorderSize.
				Rectangle sub = new Rectangle(textRight - icon.Width, icon.Top, icon.Width, icon.Height);
				DrawCentered(e.Graphics, this.IconSubRegions, sub);
				textRight = sub.Left;
			}
			Color fore = (selected && !this.SelectedTextColor.IsEmpty) ? this.SelectedTextColor : this.ForeColor;
			// When the marks leave no room, the width is clamped to 0.
			Rectangle text = new Rectangle(row.X + this.LeftBorderSize, row.Y, Math.Max(textRight - row.X - this.LeftBorderSize, 0), row.Height);
			TextRenderer.DrawText(e.Graphics, item._text, this.Font, text, fore, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
		}

		private static void DrawCentered(Graphics g, Image image, Rectangle r)
		{
			if (image != null)
				g.DrawImage(image, r.X + (r.Width - image.Width) / 2, r.Y + (r.Height - image.Height) / 2, image.Width, image.Height);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			int index = this.IndexFromPoint(e.Location);
			bool overIcon = index >= 0 && this.IconBounds(this.GetItemRectangle(index)).Contains(e.Location);
			// Repainting only on a change avoids a full invalidate on every mouse move.
			if (index != this._overIndex || overIcon != this._overIcon)
			{
				this._overIndex = index;
				this._overIcon = overIcon;
				this.Invalidate();
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			// _overIcon can stay true here, but no row matches an index of -1.
			this._overIndex = -1;
			this.Invalidate();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			this._down = true;
			this.Invalidate();
		}

		/// <summary>
		/// Selects the row under the pointer and raises the icon or the row handler.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			// _down is cleared before the early return, so a right-button or off-row release still
			// ends the pressed look.
			this._down = false;
			int index = this.IndexFromPoint(e.Location);
			if (e.Button != MouseButtons.Left || index < 0 || index >= base.Items.Count)
				return;
			// The selection is set before the handler runs, so the handler reads the clicked row
			// as selected.
			this.SelectedIndex = index;
			MLItemList item = base.Items[index] as MLItemList;
			// On a row without an icon, a click in the icon square counts as a row click.
			bool onIcon = item != null && item._showIcon && this.IconBounds(this.GetItemRectangle(index)).Contains(e.Location);
			EventHandler handler = onIcon ? this.IconClickEventHandler : this.ItemClickEventHandler;
			if (handler != null)
				handler(this, EventArgs.Empty);
			this.Invalidate();
		}

		/// <summary>
		/// The list's items; Add, RemoveAt and Clear raise the owner's UpdateStatushandlerList.
		/// </summary>
		public class ItemCollection : ObjectCollection
		{
			private MLCustomList _owner;

			public ItemCollection(MLCustomList owner) : base(owner)
			{
				this._owner = owner;
			}

			public new int Add(object item)
			{
				int index = base.Add(item);
				// UpdateStatus runs after the change, so handlers see the new count.
				this._owner.UpdateStatus();
				return index;
			}

			public new void RemoveAt(int index)
			{
				base.RemoveAt(index);
				this._owner.UpdateStatus();
			}

			public new void Clear()
			{
				base.Clear();
				this._owner.UpdateStatus();
			}
		}
	}
}
