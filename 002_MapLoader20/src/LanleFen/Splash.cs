/*
 * Start-up splash: a small borderless window with the program's title, shown while the program
 * starts and closed when the main window shows or a dialog needs the screen.
 */
using System.Drawing;
using System.Windows.Forms;

namespace LanleFen
{
	static class Splash
	{
		private static Form _splash;

		public static void ShowSplash()
		{
			if (_splash != null)
				return;
			_splash = new Form();
			_splash.FormBorderStyle = FormBorderStyle.None;
			_splash.StartPosition = FormStartPosition.CenterScreen;
			_splash.ShowInTaskbar = false;
			_splash.Size = new Size(320, 90);
			_splash.BackColor = Color.FromArgb(60, 59, 54);
			Label label = new Label();
			label.Dock = DockStyle.Fill;
			label.TextAlign = ContentAlignment.MiddleCenter;
			label.ForeColor = Color.White;
			label.Font = new Font(Program.FontName(Program.MLFonts.MLFont_Bold), 14f);
			label.Text = Program.GetString("APPTITLE");
			_splash.Controls.Add(label);
			_splash.Show();
			Application.DoEvents();	// paint it once: the start's work holds the UI thread next
		}

		public static void CloseSplash()
		{
			Form splash = _splash;
			_splash = null;
			if (splash == null)
				return;
			if (splash.InvokeRequired)
				splash.BeginInvoke(new MethodInvoker(splash.Close));
			else
				splash.Close();
		}
	}
}
