/*
 * Runs the download page. A browser list shows the children of a package tree, and a shared
 * download list collects the packages the user picks. Start roots the browser at a DownloadItem.
 * Clicking a row's icon runs PlusHandler, which refuses duplicates and items already inside a
 * listed package, and clicking the row itself shows its children. Every status refresh asks the
 * device API for the total bytes of the listed ids and shows that total against the device's
 * current capacity. The download list is static, so all page instances share it, and each page
 * must unhook its status handler on Dispose.
 */
using System;
using System.Collections.Generic;
using  MLCustomList;

using MSAPINET;

using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Drawing.Imaging;

using Prodige.Drawing;

namespace MapLoader20.UIElements
{
	public class PageDownload : Page_ML
	{
		/// <summary>
		/// Static and created lazily by ListDownload, so items added through one page instance are
		/// seen by every other instance.
		/// </summary>
		static MLCustomList.MLCustomList listDownload;
		/// <summary>
		/// Root of the package tree given to Start. IsChildParentRelation searches only inside it,
		/// so Start must run before an add is compared against listed items.
		/// </summary>
		DownloadItem _download_item;
        private EventHandler _clickIconHandler;
        private EventHandler _clickItemHandler;
        private EventHandler _clickRemoveHandler;
        /// <summary>
        /// Kept in a field so that Dispose can remove the same delegate instance that the
        /// constructor added to UpdateStatushandlerList.
        /// </summary>
        private EventHandler _updateStatusHandler;

        Prodige.Drawing.Rectangle rectangle1;
        MLCustomList.MLExplorer _mlExplorer;
        FillTopBar fillTopBar1;
        SelectionTopBar selectionTopBar1;
        DownloadCmdPanel downloadCmdPanel1;
        LayoutBuilder _layoutBuilder;

		/// <summary>
		/// Builds and styles the shared list on first read. The remove icon images are set here,
		/// but the icon click handler stays null until a page constructor attaches MinusHandler.
		/// </summary>
		public static MLCustomList.MLCustomList ListDownload
		{
			get
			{
				if (listDownload == null)
				{
					listDownload = new MLCustomList.MLCustomList(EmbeddedFont.GetFontFamily("Nokia Standard Multiscript"));
					if( listDownload != null)
					{
						System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(MapLoader20.Properties.Resources));
					
						ListDownload.BackColor = UI.ListDownloadBackColor1;
						ListDownload.FirstLineColor = UI.ListDownloadBackColor2;
						ListDownload.ForeColor = UI.ListDownloadTextColor;
						ListDownload.SelectedColor = UI.ListDownloadSelectionColor1;
						ListDownload.SelectedColor2 = UI.ListDownloadSelectionColor2;
						ListDownload.SelectedDefocusColor = UI.ListDownloadSelectionColor1;
						ListDownload.SelectedTextColor = UI.ListDownloadSelectionTextColor;

						ListDownload.BorderStyle = System.Windows.Forms.BorderStyle.None;
						ListDownload.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
						resources.ApplyResources(listDownload, "listDownload");
						ListDownload.FormattingEnabled = true;
						ListDownload.IconBorderSize = 5;
						ListDownload.IconClickEventHandler = null;
						ListDownload.IconDefault = ((System.Drawing.Image)(resources.GetObject("listButtonDel_off")));
						ListDownload.IconMouseDown = ((System.Drawing.Image)(resources.GetObject("listButtonDel_down")));
						ListDownload.IconMouseOver = ((System.Drawing.Image)(resources.GetObject("listButtonDel_over")));
						ListDownload.IconSubRegions = null;
						ListDownload.ItemClickEventHandler = null;
						ListDownload.ItemHeight = 22;
						ListDownload.LeftBorderSize = 5;
						ListDownload.IntegralHeight = false;
						ListDownload.Name = "listDownload";
					}
				}

                return listDownload; 
			}
			set
			{
				listDownload = value;
			}
		}

		/// <summary>
		/// Free space on the device as tracked by Form1. SetStatus shows the selected bytes against
		/// this value.
		/// </summary>
		public long BytesAvailable
		{
			get { return Form1.CurrentCapacity; }
		}

        /// <summary>
        /// Builds the drawn elements, their layout anchors and the browser control. No list
        /// handlers are attached here.
        /// </summary>
        public PageDownload()
        {
            _mlExplorer = new MLCustomList.MLExplorer(EmbeddedFont.GetFontFamily("Nokia Standard Multiscript"));
            this._pageControls.Add(_mlExplorer);
            InitializeComponent();

            rectangle1.Tag = new LayoutAnchor(true, true, true, true);
            fillTopBar1.Tag = new LayoutAnchor(true, true, false, false, true, false);
            selectionTopBar1.Tag = new LayoutAnchor(false, true, true, false, true, false);
            downloadCmdPanel1.Tag = new LayoutAnchor(false, false, true, true, true, false);
            
            this.SetFont();
            _layoutBuilder = new LayoutBuilder(this);      
        }
		/// <summary>
		/// Adds both list controls to the page controls first, then wires the delegates. An icon
		/// click in the browser adds, a row click shows the row's children, an icon click in the
		/// download list removes, and any status update of the list refreshes the totals.
		/// </summary>
		public PageDownload(int id) : base( PAGE_TYPE.PAGE_DOWNLOAD, id)
		{
			this._pageControls.Add(ListDownload);
			_mlExplorer = new MLCustomList.MLExplorer(EmbeddedFont.GetFontFamily("Nokia Standard Multiscript"));
			this._pageControls.Add(_mlExplorer);

			this._clickIconHandler = delegate(object sender, EventArgs e)
			{
				PlusHandler();
			};
			this._clickItemHandler = delegate(object sender, EventArgs e)
			{
				ItemHandler();
			};			
			this._clickRemoveHandler = delegate(object sender, EventArgs e)
			{
				MinusHandler();
			};		
			this._updateStatusHandler = delegate(object sender, EventArgs e)
			{
				SetStatus();
			};
			
			this.InitializeComponent();
			this.InitMLCustomControls();

            rectangle1.Tag = new LayoutAnchor(true, true, true, true);
            fillTopBar1.Tag = new LayoutAnchor(true, true, false, false, true, false);
            selectionTopBar1.Tag = new LayoutAnchor(false, true, true, false, true, false);
            downloadCmdPanel1.Tag = new LayoutAnchor(false, false, true, true, true, false);
          
            this.SetFont();
            _layoutBuilder = new LayoutBuilder(this);

            // Set here rather than in the getter, so the most recently constructed page handles
            // removals from the shared list.
            ListDownload.IconClickEventHandler = this._clickRemoveHandler;
			ListDownload.UpdateStatushandlerList.Add(this._updateStatusHandler);
		}
		public override void Dispose()
		{
			// Unhooks from the static list first; otherwise the list keeps a reference to this
			// disposed page and keeps calling its SetStatus.
			ListDownload.UpdateStatushandlerList.Remove(this._updateStatusHandler);
			base.Dispose();
		}

		
		#region Methods
		
		/// <summary>
		/// Saves the main form cursor, loads the first level of item's children into the browser,
		/// refreshes the totals for the current download list, and then restores the cursor.
		/// </summary>
		public void Start(DownloadItem item )
		{
			Cursor cursorTemp = Program.MainForm.Cursor;
			Program.MainForm.Cursor = Cursors.WaitCursor;

			this._download_item = item;
			this._mlExplorer.StartList(this.ItemListArray(this._download_item), this._clickIconHandler, this._clickItemHandler, null);

			this.SetStatus();

			Program.MainForm.Cursor = cursorTemp;

		}
		/// <summary>
		/// Collects the id of every listed row and lets the device API total them. Only the byte
		/// count is returned; the size output and the item list filled by the API are discarded.
		/// </summary>
		public static ulong DownloadBytesSelected(MLCustomList.MLCustomList listDownload )
		{
			List<uint> selDownloadItemsId = new List<uint>();
			foreach (object value in listDownload.Items )
			{
				MLItemList item = (MLItemList)value;
				DownloadItem download_item= (DownloadItem)item._tag;
				selDownloadItemsId.Add( download_item.id());
			}
			ulong download_size = 0;
			ulong download_bytes = 0;
			List<DownloadItem> download_items = new List<DownloadItem>();
			Program.Get_MSAPI.get_download_size(selDownloadItemsId,ref download_size, ref download_bytes,download_items);

			return download_bytes;
		}

        /// <summary>
        /// Converts the unsigned total to long for the status panel. The conversion is unchecked,
        /// so a total above long.MaxValue would wrap to a negative number.
        /// </summary>
        private long DownloadBytesSelected()
        {
            return (long)DownloadBytesSelected(listDownload);
        }

		public void SetStatus( )
		{
			downloadCmdPanel1.StatusPanel.UpdateStatus(this.DownloadBytesSelected(), this.BytesAvailable); 
		}

        /// <summary>
        /// Refreshes the totals each time the page is shown, because the shared list may have been
        /// changed from another page instance.
        /// </summary>
        public override void OnActivate()
		{
            this.SetStatus();

			base.OnActivate();
		}
		
		#endregion Methods
		
		#region Handlers
		
		private void MinusHandler()
		{
			ListDownload.Items.RemoveAt(ListDownload.SelectedIndex);
		}
		
		/// <summary>
		/// Adds the selected browser row only after two checks. The same id must not already be
		/// listed, and the selected item must not be a descendant of any listed package. For
		/// example, with a package A listed, adding its grandchild C shows ALREADYCONTAINED. Adding
		/// an ancestor of a listed item is not refused.
		/// </summary>
		private void PlusHandler()
		{
			MLItemList selected = this._mlExplorer.SelectedItem() ;
			if( selected == null)
				return;

			DownloadItem selectedDownloadItem = (DownloadItem)selected._tag;
			foreach(MLItemList item in ListDownload.Items )
			{
				if( selectedDownloadItem.id() == ((DownloadItem)item._tag).id() )
				{
					Program.ShowResMsgBox("EMAPDUPLICATE");
					return;
				}
			}
			foreach( MLItemList item in ListDownload.Items )
			{
				DownloadItem download_item;
				download_item = (DownloadItem)item._tag;
				if( this.IsChildParentRelation(selectedDownloadItem.id(), download_item.id()))
				{
					Program.ShowResMsgBox("ALREADYCONTAINED");
					return;
				}
			}
			ListDownload.Items.Add(selected );

			this.SetStatus( );
		}

		/// <summary>
		/// Passes the clicked item's children to the browser to show as the next level. The
		/// download list is not touched.
		/// </summary>
		private void ItemHandler()
		{
			MLItemList selected = this._mlExplorer.SelectedItem() ;
			if (selected != null )
			{
				DownloadItem selectedDownloadItem = (DownloadItem)selected._tag;
				this._mlExplorer.AppendCustomList( this.ItemListArray( selectedDownloadItem ), null );
			}
		}

		#endregion Handlers
		
		#region Function Delegate
		
		/// <summary>
		/// Takes the colour from the type of the item's first child, not from the item itself.
		/// Items without children use the installer default, so a package whose first child is a
		/// map gets the maps background.
		/// </summary>
		public static Color GetColor(DownloadItem item)
		{
			DownloadItem.ItemType child_type = DownloadItem.ItemType.ITEM_INSTALLER;
			List<DownloadItem> sub_items; 
			sub_items = item.sub_items();
			if ( sub_items != null  &&  sub_items.Count > 0 )
				child_type = sub_items[0].type();
			switch ( child_type)
			{
				case DownloadItem.ItemType.ITEM_MAP:
					return UI.PageMapsBGColor;
				case DownloadItem.ItemType.ITEM_VOICE:
					return UI.PageVoiceBGColor;
				default:
					return Color.FromArgb( 37, 38, 33);
			}		
		}
		/// <summary>
		/// Uses the same first-child rule as GetColor, but picks the text colour.
		/// </summary>
		public static Color GetTextColor(DownloadItem item)
		{
			DownloadItem.ItemType child_type = DownloadItem.ItemType.ITEM_INSTALLER;
			List<DownloadItem> sub_items; 
			sub_items = item.sub_items();
			if ( sub_items != null && sub_items.Count > 0 )
				child_type = sub_items[0].type();
			switch ( child_type)
			{
				case DownloadItem.ItemType.ITEM_MAP:
					return UI.PageMapsFGColor;
				case DownloadItem.ItemType.ITEM_VOICE:
					return UI.PageVoiceFGColor;
				default:
					return Color.White;
			}
		}
		
		/// <summary>
		/// Searches the whole subtree below item. It checks the direct children first, then
		/// recurses into each child's subtree; the item's own id is never compared.
		/// </summary>
		private bool URLInfoExists(DownloadItem item, uint id)
		{
			foreach(DownloadItem d_item in item.sub_items() )
			{
				if( d_item.id() == id)
					return true;
			}

			foreach( DownloadItem d_item in item.sub_items() )
			{
				if( URLInfoExists( d_item, id ))
					return true;
			}

			return false;
		}
		/// <summary>
		/// Uses the same search order as URLInfoExists but returns the matching item, or null when
		/// id does not occur below item.
		/// </summary>
		private DownloadItem GetById(DownloadItem item, uint id)
		{
			foreach(DownloadItem d_item in item.sub_items() )
			{
				if( d_item.id() == id)
					return d_item;
			}
			DownloadItem found;
			foreach( DownloadItem d_item  in item.sub_items() )
			{
				found = GetById( d_item, id );
				if( found != null )
					return found;
			}

			return null;
		}
		/// <summary>
		/// Walks upward from child_id one parent at a time until it reaches parent_id. Example with
		/// root→A(1)→B(2)→C(3): for (3,1), C's parent is 2, not 1, so the call recurses with (2,1);
		/// B's parent is 1, so the result is true. The walk returns false when the current node or
		/// its parent is not found below the root, so the root's direct children never match.
		/// </summary>
		private bool IsChildParentRelation(uint child_id, uint parent_id)
		{
			if( !URLInfoExists(this._download_item, child_id ))
				return false;

			DownloadItem childItem;
			childItem = this.GetById(this._download_item, child_id);

			if( !URLInfoExists(this._download_item, childItem.parent_id()))
				return false;

			if (childItem.parent_id() == parent_id )
				return true;

			DownloadItem parentChildItem;
			parentChildItem = this.GetById(this._download_item, childItem.parent_id());

			return IsChildParentRelation( parentChildItem.id(), parent_id );
		}
		/// <summary>
		/// Builds one browser row per direct child. The add icon is always shown, the sub-items
		/// flag is set when the child has children, and a size suffix is appended when
		/// download_size is non-zero. The suffix is the formatted content_size, and _tag keeps the
		/// DownloadItem so that the handlers can cast it back.
		/// </summary>
		private MLItemList[] ItemListArray(DownloadItem download_item)
		{
			int nItemCount = download_item.sub_items().Count;

			MLItemList[] itemList = new MLItemList[nItemCount];
			for (int j = 0; j < nItemCount ; j++)
			{
				DownloadItem subItem = download_item.sub_items()[j];
				itemList[j] = new MLItemList();
				itemList[j]._showIcon = true;
				itemList[j]._hasSubItems = (subItem.sub_items().Count > 0);
				itemList[j]._text = subItem.title();
				if (subItem.download_size() != 0 )
				{
                    itemList[j]._text += " (" + AppHelpers.format_byte_size((long)subItem.content_size()) + ")";
				}
				itemList[j]._tag = subItem;
			}
			return itemList;
		}
		/// <summary>
		/// Uses the embedded font when it is available, otherwise asks the system for the font by
		/// name. Both lists get the same 9-point font.
		/// </summary>
		private void SetFont()
		{
			FontFamily fontFamily = EmbeddedFont.GetFontFamily( "Nokia Standard Multiscript" );
			if( fontFamily == null )
			{
				try { fontFamily = new FontFamily( "Nokia Standard Multiscript" ); }
				catch( ArgumentException ) { } // not installed
				if ( fontFamily == null)
					fontFamily = new FontFamily( GenericFontFamilies.SansSerif );
			}
			Font font = new Font( fontFamily, 9);			
			_mlExplorer.Font = font;
			ListDownload.Font = font;
		}

		/// <summary>
		/// Styles the browser with the same colours as the download list, but with add icons and an
		/// arrow image for rows that have children.
		/// </summary>
		private void InitMLCustomControls()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(MapLoader20.Properties.Resources));
			
			_mlExplorer.BackColor = UI.ListDownloadBackColor1;
			_mlExplorer.FirstLineColor = UI.ListDownloadBackColor2;
			_mlExplorer.ForeColor = UI.ListDownloadTextColor;
			_mlExplorer.SelectedTextColor = UI.ListDownloadSelectionTextColor;
			_mlExplorer.SelectedColor = UI.ListDownloadSelectionColor1;
			_mlExplorer.SelectedColor2 = UI.ListDownloadSelectionColor2;
			_mlExplorer.SelectedDefocusColor = UI.ListDownloadSelectionColor1;

			resources.ApplyResources(_mlExplorer, "mlExplorer");
			_mlExplorer.IconBorderSize = 5;
			_mlExplorer.IconDefault = ((System.Drawing.Image)(resources.GetObject("listButtonAdd_off")));
			_mlExplorer.IconMouseDown = ((System.Drawing.Image)(resources.GetObject("listButtonAdd_down")));
			_mlExplorer.IconMouseOver = ((System.Drawing.Image)(resources.GetObject("listButtonAdd_over")));
			_mlExplorer.IconSubRegions = ((System.Drawing.Image)(resources.GetObject("arrow_right")));
			_mlExplorer.ItemHeight = 22;
			_mlExplorer.LeftBorderSize = 5;
			this._mlExplorer.Name = "mlExplorer";
		}

        /// <summary>
        /// Places each native list control under its top bar, starting at the bar's bottom and
        /// inset one pixel on each side. The download list also leaves room for the command panel
        /// plus 15. Example: with a bar bottom of 23, a background bottom of 496 and a panel height
        /// of 94, the list height is 496-23-94-15 = 364.
        /// </summary>
        protected override void SetControlBounds()
		{

            Program.Log_Info(System.Reflection.MethodBase.GetCurrentMethod(), "PageDownload.SetControlBounds {0}", rectangle1.Bounds);
		    
            System.Drawing.Rectangle rBounds;
            rBounds = CoordMath.RectangleToClipBounds( fillTopBar1.RectangleElementToDevice(fillTopBar1.Bounds));
            _mlExplorer.Bounds = new System.Drawing.Rectangle(rBounds.Left + 1, rBounds.Bottom, rBounds.Width - 2, (int)(rectangle1.Bottom - rBounds.Bottom - 5));

            rBounds = CoordMath.RectangleToClipBounds( selectionTopBar1.RectangleElementToDevice(selectionTopBar1.Bounds));
            ListDownload.Bounds = new System.Drawing.Rectangle(rBounds.Left + 1, rBounds.Bottom, rBounds.Width - 2, (int)(rectangle1.Bottom - rBounds.Bottom - downloadCmdPanel1.Height - 15));	
		}       

        protected override FRectangle GetBoundsCore()
        {
            // Until the layout builder holds bounds, reports the base bounds instead.
            if (_layoutBuilder.Bounds.IsEmpty)
            {
                return base.GetBoundsCore();
            }
            return _layoutBuilder.Bounds;
        }

        protected override bool SetBoundsCore(FRectangle newBounds, BoundsChanges changes)
        {
            // Repositions the list controls only when the layout builder reports a change.
            bool isChange = _layoutBuilder.SetBoundsCore(newBounds, changes);
            if (isChange)
            {                
                SetControlBounds();
            }
            return isChange;
        }

        private void DoHackLayout(FRectangle newBounds)
        {
            fillTopBar1.Left = (float)Math.Round(fillTopBar1.Left);
            fillTopBar1.Width = (float)Math.Round(fillTopBar1.Width);
            selectionTopBar1.Left = fillTopBar1.Right + 30f;
        }

		#endregion Function Delegate

		/// <summary>
		/// Creates the drawn elements at their design positions inside a 694 by 496 background.
		/// BeginInit and EndInit calls bracket the setup of each element.
		/// </summary>
		private void InitializeComponent()
		{
			this.rectangle1 = new Prodige.Drawing.Rectangle();
			this.fillTopBar1 = new FillTopBar();
			this.selectionTopBar1 = new SelectionTopBar();
			this.downloadCmdPanel1 = new DownloadCmdPanel();
			((ISupportInitialize)(this.fillTopBar1)).BeginInit();
			((ISupportInitialize)(this.selectionTopBar1)).BeginInit();
			((ISupportInitialize)(this.downloadCmdPanel1)).BeginInit();
			((ISupportInitialize)(this)).BeginInit();
			// 
			// rectangle1
			// 
			this.rectangle1.DrawAction = ShapeDrawAction.Edge;
			this.rectangle1.Location = new Vector(0F, 0F);
			this.rectangle1.Size = new FSize(694F, 496F);
			this.rectangle1.Style = "main_background";
			// 
			// fillTopBar1
			// 
			this.fillTopBar1.Location = new Vector(5F, 5F);
			this.fillTopBar1.Size = new FSize(440F, 18F);
			// 
			// selectionTopBar1
			// 
			this.selectionTopBar1.Location = new Vector(458F, 5F);
			// 
			// downloadCmdPanel1
			// 
			this.downloadCmdPanel1.Location = new Vector(458F, 393F);
			this.downloadCmdPanel1.Size = new FSize(220F, 94F);
			// 
			// PageDownload
			// 
			this.Elements.AddRange(new Element[] {
				this.rectangle1,
				this.fillTopBar1,
				this.selectionTopBar1,
				this.downloadCmdPanel1});
			((ISupportInitialize)(this.fillTopBar1)).EndInit();
			((ISupportInitialize)(this.selectionTopBar1)).EndInit();
			((ISupportInitialize)(this.downloadCmdPanel1)).EndInit();
			((ISupportInitialize)(this)).EndInit();
		}
	}
}
