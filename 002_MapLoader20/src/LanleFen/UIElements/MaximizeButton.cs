/*
 * Draws a window's maximize/restore button and toggles its form between maximized and normal.
 * ToggleMaximize changes the form state and then has DrawState redraw the icon to match. The icon
 * is a single large square while the window is not maximized and two overlapping small squares
 * while it is.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Prodige.Drawing;

namespace LanleFen.UIElements
{
	public class MaximizeButton : Picture
	{
		private Prodige.Drawing.Rectangle rectangle1;
		private Prodige.Drawing.Rectangle rectangle2;
		private Prodige.Drawing.Rectangle rectangle3;
		private Prodige.Drawing.Rectangle rectangle4;
		private SystemButton systemButton;

		public MaximizeButton()
		{
			InitializeComponent();
			// The designer places the overlapping-squares layout, and this call switches to the
			// single-square one, so a new button starts in that form.
			DrawState(true);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(37)), ((System.Byte)(38)), ((System.Byte)(33))));
			Prodige.Drawing.Styles.Stroke stroke2 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(37)), ((System.Byte)(38)), ((System.Byte)(33))));
			this.rectangle1 = new Prodige.Drawing.Rectangle();
			this.rectangle2 = new Prodige.Drawing.Rectangle();
			this.rectangle3 = new Prodige.Drawing.Rectangle();
			this.rectangle4 = new Prodige.Drawing.Rectangle();
			this.systemButton = new LanleFen.UIElements.SystemButton();
			((System.ComponentModel.ISupportInitialize)(this.systemButton)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.rectangle1.CornerRadii = new Prodige.Drawing.Radii(0.5F, 0.5F);
			this.rectangle1.Enabled = false;
			this.rectangle1.Location = new Prodige.Drawing.Vector(7F, 4F);
			this.rectangle1.Size = new Prodige.Drawing.FSize(8F, 8F);
			this.rectangle1.Style = "icons";
			this.rectangle2.Enabled = false;
			this.rectangle2.Location = new Prodige.Drawing.Vector(9F, 7F);
			this.rectangle2.Size = new Prodige.Drawing.FSize(4F, 3F);
			this.rectangle2.Style = "icons2";
			this.rectangle3.CornerRadii = new Prodige.Drawing.Radii(0.5F, 0.5F);
			this.rectangle3.Enabled = false;
			this.rectangle3.Location = new Prodige.Drawing.Vector(4F, 8F);
			this.rectangle3.Size = new Prodige.Drawing.FSize(8F, 8F);
			this.rectangle3.Style = "icons";
			this.rectangle4.Enabled = false;
			this.rectangle4.Location = new Prodige.Drawing.Vector(6F, 11F);
			this.rectangle4.Size = new Prodige.Drawing.FSize(4F, 3F);
			this.rectangle4.Style = "icons2";
			this.systemButton.WindowOperation = Prodige.Drawing.WindowOperation.Maximize;
			this.systemButton.Click += new Prodige.Drawing.InputEventHandler(this.systemButton_Click);
			this.Elements.AddRange(new Prodige.Drawing.Element[] {
																	 this.systemButton,
																	 this.rectangle1,
																	 this.rectangle2,
																	 this.rectangle3,
																	 this.rectangle4});
			stroke1.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
			stroke1.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			stroke1.Width = 1F;
			stroke2.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
			stroke2.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			stroke2.Width = 1F;
			this.Styles.Add(new Prodige.Drawing.Styles.Style("icons", stroke1, new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(((System.Byte)(223)), ((System.Byte)(214)), ((System.Byte)(217)))), null, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("icons2", stroke2, new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(((System.Byte)(59)), ((System.Byte)(60)), ((System.Byte)(52)))), null, null));
			((System.ComponentModel.ISupportInitialize)(this.systemButton)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}
		#endregion

		/// <summary>
		/// Static and tolerant of a null button, so it can toggle a form even when there is no
		/// button to redraw.
		/// </summary>
		public static void ToggleMaximize(MaximizeButton btn, Form form)
		{
			if (form.WindowState == FormWindowState.Maximized)
                form.WindowState = FormWindowState.Normal;
			else
			{
				// Capping MaximumSize at the working area keeps the maximized form from covering
				// the taskbar.
				form.MaximumSize = SystemInformation.WorkingArea.Size;
				form.WindowState = FormWindowState.Maximized;			
			}

			// The icon follows the resulting state: it passes true, the single square, whenever
			// the form did not end up maximized.
			if (btn != null) btn.DrawState(form.WindowState != FormWindowState.Maximized);
		}

		void DrawState(bool showMaximize)
		{
			if (showMaximize)
			{
				// Both pairs get the same bounds, so the two squares coincide and show as one
				// 11x11 square.
				this.rectangle1.Location = new Prodige.Drawing.Vector(4F, 4F);
				this.rectangle1.Size = new Prodige.Drawing.FSize(11F, 11F);

				this.rectangle2.Location = new Prodige.Drawing.Vector(6F, 7F);
				this.rectangle2.Size = new Prodige.Drawing.FSize(7F, 6F);

				this.rectangle3.Location = new Prodige.Drawing.Vector(4F, 4F);
				this.rectangle3.Size = new Prodige.Drawing.FSize(11F, 11F);

                this.rectangle4.Location = new Prodige.Drawing.Vector(6F, 7F);
                this.rectangle4.Size = new Prodige.Drawing.FSize(7F, 6F);
            }
			else
			{
				this.rectangle1.Location = new Prodige.Drawing.Vector(7F, 4F);
				this.rectangle1.Size = new Prodige.Drawing.FSize(8F, 8F);

				this.rectangle2.Location = new Prodige.Drawing.Vector(9F, 7F);
				this.rectangle2.Size = new Prodige.Drawing.FSize(4F, 3F);

				this.rectangle3.Location = new Prodige.Drawing.Vector(4F, 8F);
				this.rectangle3.Size = new Prodige.Drawing.FSize(8F, 8F);

				this.rectangle4.Location = new Prodige.Drawing.Vector(6F, 11F);
				this.rectangle4.Size = new Prodige.Drawing.FSize(4F, 3F);
			}
		}

		private void systemButton_Click(object sender, Prodige.Drawing.InputEventArgs e)
		{
			MaximizeButton.ToggleMaximize(this, this.GetCanvas().ParentForm);
		}
	}
}
