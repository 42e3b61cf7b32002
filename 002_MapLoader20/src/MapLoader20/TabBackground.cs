/*
 * The tab area of the main window: a band of tab buttons (TopButton) over the page area. Each tab
 * builds its page the first time it is entered (a PageDownload started at its catalogue root, or
 * the shop page); entering a tab shows its page over the page area in the tab's colour, leaving
 * it hides the page and its controls.
 */
using System.Collections.Generic;
using System.Drawing;
using MSAPINET;
using Prodige.Drawing;
using MapLoader20.UIElements;

namespace MapLoader20
{
	public class TabBackground : Picture
	{
		private Prodige.Drawing.Rectangle tab_area;
		private Prodige.Drawing.Rectangle page_area;
		private List<TopButton> _buttons = new List<TopButton>();
		private LayoutBuilder _layoutBuilder;

		public TabBackground()
		{
			tab_area = new Prodige.Drawing.Rectangle(new FRectangle(0f, 0f, 950f, 40f));
			tab_area.Style = "top_background";
			tab_area.DrawAction = ShapeDrawAction.Fill;
			tab_area.Tag = new LayoutAnchor(true, true, true, false);
			page_area = new Prodige.Drawing.Rectangle(new FRectangle(0f, 40f, 950f, 511f));
			page_area.Style = "main_background";
			page_area.DrawAction = ShapeDrawAction.Fill;
			page_area.Tag = new LayoutAnchor(true, true, true, true);
			Elements.AddRange(new Element[] { tab_area, page_area });
			_layoutBuilder = new LayoutBuilder(this);
		}

		public FRectangle TabBounds { get { return RectangleElementToDevice(tab_area.Bounds); } }

		public float TabBottom() { return tab_area.Bottom; }

		public void AddDownloadPage(DownloadItem item)
		{
			AddTab(delegate(object param, int id)
			{
				PageDownload page = new PageDownload(id);
				ShowPage(page);
				page.Start((DownloadItem)param);
				return page;
			}, item, item.title(), PageDownload.GetColor(item), PageDownload.GetTextColor(item));
		}

		public void AddShopPage()
		{
			AddTab(delegate(object param, int id) { return ShowPage(new PageShop(id)); }, null, Program.GetString("_SERVICES"), UI.PageShopBGColor, UI.PageShopFGColor);
		}

		public void RemovePages()
		{
			foreach (TopButton button in _buttons)
			{
				if (button.Page != null)
				{
					button.Page.Dispose();
					Elements.Remove(button.Page);
				}
				Elements.Remove(button);
			}
			_buttons.Clear();
			// the pages disposed the shared download list with their controls
			PageDownload.ListDownload = null;
		}

		public void SelectPage(int id)
		{
			if (id >= 0 && id < _buttons.Count)
				_buttons[id].OnClick(new InputEventArgs());
		}

		public void BringTopButtonToFront(TopButton button)
		{
			Elements.Add(button);
		}

		public void UpdateStatus()
		{
			PageDownload page = TopButton.Active == null ? null : TopButton.Active.Page as PageDownload;
			if (page != null && _buttons.Contains(TopButton.Active))
				page.SetStatus();
		}

		private void AddTab(TopButton.CreatePageEvent create, object param, string caption, Color color, Color text_color)
		{
			TopButton button = new TopButton(create, param, caption, color, text_color, _buttons.Count, this, OnEnter, OnLeave);
			button.Tag = new LayoutAnchor(true, true, false, false);
			_buttons.Add(button);
			Elements.Add(button);
		}

		// puts a new page over the page area, under the tabs
		private Page_ML ShowPage(Page_ML page)
		{
			page.Tag = new LayoutAnchor(true, true, true, true);
			Elements.Insert(Elements.IndexOf(page_area) + 1, page);
			page.SetNewBounds(page_area.Bounds);
			return page;
		}

		private void OnEnter(TopButton button)
		{
			Page_ML page = button.GetPage;
			page_area.Fill = new Prodige.Drawing.Styles.SolidFill(button.Color);
			page.Visible = true;
			page.ControlVisible = true;
			page.OnActivate();
		}

		private void OnLeave(TopButton button)
		{
			if (button.Page == null || !_buttons.Contains(button))
				return;
			button.Page.ControlVisible = false;
			button.Page.Visible = false;
		}

		protected override bool SetBoundsCore(FRectangle newBounds, BoundsChanges changes)
		{
			return _layoutBuilder.SetBoundsCore(newBounds, changes);
		}

		protected override FRectangle GetBoundsCore()
		{
			return _layoutBuilder.Bounds.IsEmpty ? base.GetBoundsCore() : _layoutBuilder.Bounds;
		}
	}
}
