/*
 * Hosts a status panel above two side-by-side buttons: one clears all maps on the device and the
 * other starts a download. Both clicks are forwarded to the main form. Each child carries a
 * LayoutAnchor in its Tag, and a LayoutBuilder attached to this panel handles bounds changes.
 * After every accepted resize, the button widths and positions are recomputed here.
 */
using System.Collections.Generic;
using System.Drawing;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using Prodige.Drawing.Animation;
using Lizard.Windows.Skin;

namespace MapLoader20.UIElements
{
	public class DownloadCmdPanel : Prodige.Drawing.Picture
	{

        #region Accessors
        public StatusPanel StatusPanel { get { return statusPanel1; } }

        #endregion
        #region Initializer

        
        private DeleteButton clearMapsButton;
        public DownloadButton downloadButton;
        private StatusPanel statusPanel1;



        public DownloadCmdPanel()
        {
            //
            // Required for Fantom Designer support
            //
            InitializeComponent();

            // The anchors are set on the children before the LayoutBuilder is created for this
            // panel, so they are already in place when the builder first works with the panel.
            statusPanel1.Tag = new LayoutAnchor(true, true, false, false,true,true);
            clearMapsButton.Tag = new LayoutAnchor(true, false, false, true);
            downloadButton.Tag = new LayoutAnchor(false, false, true, true);

            downloadButton.Click += new Prodige.Drawing.InputEventHandler(downloadButton_Click);
            clearMapsButton.Click += new Prodige.Drawing.InputEventHandler(clearMapsButton_Click);

            _layoutBuilder = new LayoutBuilder(this);
           
		}
        private LayoutBuilder _layoutBuilder;

        #endregion
        #region Events handlers
        void clearMapsButton_Click(object sender, Prodige.Drawing.InputEventArgs e)
        {
            Program.MainForm.OnClearMaps();
        }

        void downloadButton_Click(object sender, InputEventArgs e)
        {
            // The download always starts with the ListDownload page value. No other download page
            // is passed from this panel.
            Program.MainForm.OnDownload(PageDownload.ListDownload);
        }

        #endregion


        #region Overrides
        /// <summary>
        /// The new bounds are offered to the LayoutBuilder first. Only if it accepts them are the
        /// buttons re-split, so a rejected change leaves the current layout untouched.
        /// </summary>
        protected override bool SetBoundsCore(Prodige.Drawing.FRectangle newBounds, BoundsChanges changes)
        {
            bool result = _layoutBuilder.SetBoundsCore(newBounds, changes);
            if (result)
            {
                DoHackLayout(newBounds);
            }

            return result;

        }
        /// <summary>
        /// Until the builder has stored non-empty bounds, the base Picture bounds are reported.
        /// </summary>
        protected override Prodige.Drawing.FRectangle GetBoundsCore()
        {
            if (_layoutBuilder.Bounds.IsEmpty)
                return base.GetBoundsCore();
            else
                return _layoutBuilder.Bounds;
        }

        void DoHackLayout(FRectangle newBounds)
        {
            // Splits the width into two equal buttons with a 30-unit gap between them. For
            // example, a width of 229 gives (229-30)/2 = 99.5 per button, and the download button
            // starts at Left+129.5. The clear button's Left is not changed here.
            float width = (newBounds.Width - 30) / 2;

                clearMapsButton.Width =  width;
                downloadButton.Left = newBounds.Left + clearMapsButton.Width + 30;
                downloadButton.Width = width;


        }

        #endregion
        private void InitializeComponent()
        {
            this.statusPanel1 = new MapLoader20.UIElements.StatusPanel();
            this.clearMapsButton = new DeleteButton();
            this.downloadButton = new MapLoader20.UIElements.DownloadButton();
            ((System.ComponentModel.ISupportInitialize)(this.statusPanel1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.clearMapsButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.downloadButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // statusPanel1
            // 
            this.statusPanel1.Location = new Prodige.Drawing.Vector(4F, 4F);
            this.statusPanel1.Size = new Prodige.Drawing.FSize(220F, 42F);
            // 
            // clearMapsButton
            // 
            this.clearMapsButton.Location = new Prodige.Drawing.Vector(4F, 60F);
            this.clearMapsButton.Size = new Prodige.Drawing.FSize(89F, 38F);
            // 
            // downloadButton
            // 
            this.downloadButton.Location = new Prodige.Drawing.Vector(110F, 60F);
            this.downloadButton.Size = new Prodige.Drawing.FSize(115F, 38F);
            // 
            // DownloadCmdPanel
            // 
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.statusPanel1,
            this.clearMapsButton,
            this.downloadButton});
            ((System.ComponentModel.ISupportInitialize)(this.statusPanel1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.clearMapsButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.downloadButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        
    }
}
