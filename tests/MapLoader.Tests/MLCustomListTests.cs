/*
 * NUnit checks of the MLCustomList controls on a real, shown form: an MLExplorer that lists levels
 * of MLItemList rows, and a plain MLCustomList used as a download list. Each test fills the lists
 * and drives them with a synthetic left-button release on a row's icon or text. It then checks the
 * rows, the selected item, and how often handlers ran. SetUp builds a fresh form and three top
 * items, the first two with sub-items, before each test; TearDown disposes the form.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;
using MLCustomList;

namespace MapLoader.Tests
{
	[TestFixture]
	public class MLCustomListTests
	{
		private Form _form;
		private MLExplorer _explorer;
		private MLCustomList.MLCustomList _download;
		private MLItemList[] _top;

		[SetUp]
		public void SetUp()
		{
			_form = new Form { ClientSize = new Size(400, 300) };
			// The bounds, ItemHeight 22 and IconBorderSize 5 fix the row geometry that Click's
			// points come from.
			_explorer = new MLExplorer(null) { Bounds = new Rectangle(0, 0, 200, 300), ItemHeight = 22, IconBorderSize = 5 };
			_download = new MLCustomList.MLCustomList(null) { Bounds = new Rectangle(200, 0, 200, 300), ItemHeight = 22, IconBorderSize = 5 };
			_form.Controls.Add(_explorer);
			_form.Controls.Add(_download);
			_form.Show();
			_top = new[] { Item("Europe", true), Item("Asia", true), Item("Africa", false) };
		}

		[TearDown]
		public void TearDown()
		{
			_form.Dispose();
		}

		private static MLItemList Item(string text, bool sub)
		{
			// _showIcon gives every row an icon to click; _hasSubItems marks which items may open
			// a sub level.
			return new MLItemList { _text = text, _showIcon = true, _hasSubItems = sub, _tag = text };
		}

		private MLCustomList.MLCustomList Rows
		{
			// The explorer keeps its rows in its first child control, not in itself.
			get { return (MLCustomList.MLCustomList)_explorer.Controls[0]; }
		}

		/// <summary>Releases the left button over a row's icon or over its text.</summary>
		private static void Click(MLCustomList.MLCustomList list, int index, bool onIcon)
		{
			Rectangle row = list.GetItemRectangle(index);
			// Ten pixels in from the right edge hits the icon, ten in from the left hits the text;
			// the height is halved, so a 22-pixel row is hit 11 pixels below its top.
			Point p = onIcon ? new Point(row.Right - 10, row.Top + row.Height / 2) : new Point(row.Left + 10, row.Top + row.Height / 2);
			// OnMouseUp is protected, so reflection calls it to stand in for a real mouse release.
			typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(list, new object[] { new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0) });
		}

		[Test]
		public void StartList_ListsItemsInOrder()
		{
			_explorer.StartList(_top, null, null, null);
			CollectionAssert.AreEqual(_top, Rows.Items.Cast<object>().ToArray());
		}

		[Test]
		public void IconClick_RaisesIconHandlerWithRowSelected()
		{
			MLItemList seen = null;
			bool itemClicked = false;
			_explorer.StartList(_top, (s, e) => seen = _explorer.SelectedItem(), (s, e) => itemClicked = true, null);
			Click(Rows, 1, true);
			Assert.AreSame(_top[1], seen);
			// Only the icon handler ran; an icon click must not also count as a row click.
			Assert.IsFalse(itemClicked);
		}

		[Test]
		public void AppendCustomList_ShowsSubLevel_AndBackRowShowsFirstLevel()
		{
			MLItemList[] sub = { Item("France", false), Item("Spain", false) };
			_explorer.StartList(_top, null, (s, e) => _explorer.AppendCustomList(_explorer.SelectedItem() == _top[0] ? sub : null, null), null);
			Click(Rows, 0, false);
			// A sub level starts with a back row, so the sub items begin at index 1.
			CollectionAssert.AreEqual(sub, Rows.Items.Cast<object>().Skip(1).ToArray());
			Assert.IsNull(_explorer.SelectedItem(), "the back row is no item");

			// Row 0 is now the back row; clicking it restores the first level with Europe selected
			// again.
			Click(Rows, 0, false);
			CollectionAssert.AreEqual(_top, Rows.Items.Cast<object>().ToArray());
			Assert.AreSame(_top[0], _explorer.SelectedItem());

			Click(Rows, 2, false); // a leaf: nothing to append, the level stays
			CollectionAssert.AreEqual(_top, Rows.Items.Cast<object>().ToArray());
		}

		[Test]
		public void AddAndRemove_RaiseUpdateStatusHandlers()
		{
			int first = 0, second = 0;
			_download.UpdateStatushandlerList.Add((s, e) => first++);
			_download.UpdateStatushandlerList.Add((s, e) => second++);
			_download.IconClickEventHandler = (s, e) => _download.Items.RemoveAt(_download.SelectedIndex);
			_download.Items.Add(_top[0]);
			_download.Items.Add(_top[1]);
			Click(_download, 0, true);
			CollectionAssert.AreEqual(new[] { _top[1] }, _download.Items.Cast<object>().ToArray());
			_download.Items.Clear();
			// Each handler runs once per change: two adds, one removal through the icon handler
			// and one Clear make 4.
			Assert.AreEqual(4, first);
			Assert.AreEqual(4, second);
		}
	}
}
