/*
 * A fixed vertical scrollbar built from eight images, with their placement applied from resources.
 * Every horizontal and vertical scrollbar image, including the "_on" variants, is registered by
 * name.
 */
using Prodige.Drawing;

namespace LanleFen.UIElements
{
    public class ScrollbarVertical : Picture
    {
        private Image image1;
        private Image image2;
        private Image image3;
        private Image image4;
        private Image image5;
        private Image image6;
        private Image image7;
        private Image image8;

        public ScrollbarVertical()
        {
            InitializeComponent();
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScrollbarVertical));
            this.image1 = new Image();
            this.image2 = new Image();
            this.image3 = new Image();
            this.image4 = new Image();
            this.image5 = new Image();
            this.image6 = new Image();
            this.image7 = new Image();
            this.image8 = new Image();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // image1
            // 
            this.image1.ImageData = "scrollbar_vert_arrows_up_off";
            resources.ApplyResources(this.image1, "image1");
            // 
            // image2
            // 
            this.image2.ImageData = "scrollbar_vert_bar_top";
            resources.ApplyResources(this.image2, "image2");
            // 
            // image3
            // 
            this.image3.ImageData = "scrollbar_vert_bar_grip";
            resources.ApplyResources(this.image3, "image3");
            // 
            // image4
            // 
            this.image4.ImageData = "scrollbar_vert_bar";
            resources.ApplyResources(this.image4, "image4");
            // 
            // image5
            // 
            this.image5.ImageData = "scrollbar_vert_bar";
            resources.ApplyResources(this.image5, "image5");
            // 
            // image6
            // 
            this.image6.ImageData = "scrollbar_vert_bar_bottom";
            resources.ApplyResources(this.image6, "image6");
            // 
            // image7
            // 
            this.image7.ImageData = "scrollbar_vert_background";
            resources.ApplyResources(this.image7, "image7");
            // 
            // image8
            // 
            this.image8.ImageData = "scrollbar_vert_arrows_down_off";
            resources.ApplyResources(this.image8, "image8");
            // 
            // ScrollbarVertical
            // 
            this.Elements.AddRange(new Element[] {
                this.image1,
                this.image2,
                this.image3,
                this.image4,
                this.image5,
                this.image6,
                this.image7,
                this.image8});
            this.ImageDataObjects.Add(new ImageData("scrollbar_hori_arrows_left_off", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects")))));
            this.ImageDataObjects.Add(new ImageData("scrollbar_hori_arrows_left_on", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects1")))));
            this.ImageDataObjects.Add(new ImageData("scrollbar_hori_arrows_right_off", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects2")))));
            this.ImageDataObjects.Add(new ImageData("scrollbar_hori_arrows_right_on", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects3")))));
            this.ImageDataObjects.Add(new ImageData("scrollbar_hori_background", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects4")))));
            this.ImageDataObjects.Add(new ImageData("scrollbar_hori_bar", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects5")))));
            this.ImageDataObjects.Add(new ImageData("scrollbar_hori_bar_grip", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects6")))));
            this.ImageDataObjects.Add(new ImageData("scrollbar_hori_bar_grip_on", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects7")))));
            this.ImageDataObjects.Add(new ImageData("scrollbar_hori_bar_left", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects8")))));
            this.ImageDataObjects.Add(new ImageData("scrollbar_hori_bar_left_on", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects9")))));
            this.ImageDataObjects.Add(new ImageData("scrollbar_hori_bar_on", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects10")))));
            this.ImageDataObjects.Add(new ImageData("scrollbar_hori_bar_right", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects11")))));
            this.ImageDataObjects.Add(new ImageData("scrollbar_hori_bar_right_on", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects12")))));
            this.ImageDataObjects.Add(new ImageData("scrollbar_vert_arrows_down_off", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects13")))));
            this.ImageDataObjects.Add(new ImageData("scrollbar_vert_arrows_down_on", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects14")))));
            this.ImageDataObjects.Add(new ImageData("scrollbar_vert_arrows_up_off", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects15")))));
            this.ImageDataObjects.Add(new ImageData("scrollbar_vert_arrows_up_on", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects16")))));
            this.ImageDataObjects.Add(new ImageData("scrollbar_vert_background", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects17")))));
            this.ImageDataObjects.Add(new ImageData("scrollbar_vert_bar", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects18")))));
            this.ImageDataObjects.Add(new ImageData("scrollbar_vert_bar_bottom", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects19")))));
            this.ImageDataObjects.Add(new ImageData("scrollbar_vert_bar_bottom_on", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects20")))));
            this.ImageDataObjects.Add(new ImageData("scrollbar_vert_bar_grip", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects21")))));
            this.ImageDataObjects.Add(new ImageData("scrollbar_vert_bar_grip_on", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects22")))));
            this.ImageDataObjects.Add(new ImageData("scrollbar_vert_bar_on", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects23")))));
            this.ImageDataObjects.Add(new ImageData("scrollbar_vert_bar_top", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects24")))));
            this.ImageDataObjects.Add(new ImageData("scrollbar_vert_bar_top_on", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects25")))));
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        #endregion
    }
}
