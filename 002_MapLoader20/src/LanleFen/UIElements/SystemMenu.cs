/*
 * Groups the help, minimize, maximize and close buttons 21 units apart along x; only close gets
 * WindowOperation.Close.
 */
using System.Windows.Forms;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using LanleFen;

namespace LanleFen.UIElements
{
	public class SystemMenu: Prodige.Drawing.Picture
	{

		public SystemMenu()
		{
			InitializeComponent();
		}
		private void InitializeComponent()
		{
            this.group1 = new Prodige.Drawing.Group();
            this.helpButton = new LanleFen.UIElements.HelpButton();
            this.minimizeButton = new LanleFen.UIElements.MinimizeButton();
            this.maximizeButton = new LanleFen.UIElements.MaximizeButton();
            this.closeButton = new LanleFen.UIElements.CloseButton();
            ((System.ComponentModel.ISupportInitialize)(this.helpButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.minimizeButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.maximizeButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.closeButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // group1
            // 
            this.group1.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.helpButton,
            this.minimizeButton,
            this.maximizeButton,
            this.closeButton});
            // 
            // minimizeButton
            // 
            this.minimizeButton.Location = new Prodige.Drawing.Vector(21F, 0F);
            // 
            // maximizeButton
            // 
            this.maximizeButton.Location = new Prodige.Drawing.Vector(42F, 0F);
            // 
            // closeButton
            // 
            this.closeButton.Location = new Prodige.Drawing.Vector(63F, 0F);
            this.closeButton.WindowOperation = Prodige.Drawing.WindowOperation.Close;
            // 
            // SystemMenu
            // 
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.group1});
            ((System.ComponentModel.ISupportInitialize)(this.helpButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.minimizeButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.maximizeButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.closeButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}

		private Group group1;
		private HelpButton helpButton;
		private MinimizeButton minimizeButton;
		private MaximizeButton maximizeButton;
		private CloseButton closeButton;

	}
}
