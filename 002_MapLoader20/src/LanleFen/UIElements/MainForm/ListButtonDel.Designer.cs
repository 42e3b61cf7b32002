#region Using directives

using Prodige.Drawing;
using Prodige.Drawing.Styles;
using System.Drawing;
using System.Drawing.Drawing2D;

#endregion

namespace LanleFen.UIElements.MainForm
{
    public class ListButtonDel : Picture
    {
        private ListButton listButton1;
        private Group group1;
        private Polyline polyline1;
        public ListButtonDel()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Stroke style_stroke = new Stroke(System.Drawing.Color.White);
            this.listButton1 = new LanleFen.UIElements.MainForm.ListButton();
            this.polyline1 = new Prodige.Drawing.Polyline();
            this.group1 = new Prodige.Drawing.Group();
            ((System.ComponentModel.ISupportInitialize)(this.listButton1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.polyline1.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
            this.polyline1.Enabled = false;
            this.polyline1.Points.AddRange(new Prodige.Drawing.Vector[] {
            new Prodige.Drawing.Vector(4F, 6.5F),
            new Prodige.Drawing.Vector(11F, 6.5F)});
            this.polyline1.Style = "stroke";
            this.group1.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.listButton1,
            this.polyline1});
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.group1});
            style_stroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            style_stroke.EndCap = System.Drawing.Drawing2D.LineCap.Round;
            style_stroke.StartCap = System.Drawing.Drawing2D.LineCap.Round;
            style_stroke.Width = 2F;
            this.Styles.Add(new Prodige.Drawing.Styles.Style("stroke", style_stroke, null, null, null));
            ((System.ComponentModel.ISupportInitialize)(this.listButton1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
    }
}
