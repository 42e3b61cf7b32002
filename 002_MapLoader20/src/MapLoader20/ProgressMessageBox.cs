/*
 * The progress window of the download, clear-maps and update jobs: a borderless form showing a
 * ProgressMsgBox view, centred over its owner. The job's worker thread calls the setters and
 * Close; each marshals itself to the window's thread. A 100 ms timer runs the caller's tick
 * handler, and Esc goes to the view (its Cancel button).
 */
using System;
using System.Windows.Forms;
using MapLoader20.UIElements;
using Prodige.Drawing;

namespace MapLoader20
{
	public class ProgressMessageBox : TranslucentForm
	{
		public enum ProgressStatus { Preparing, Downloading, Saving, Deleting, Finished }

		// one progress reading (bytes done, percent, total; the reading before it), which the workers keep
		public class Progress
		{
			public Progress(UInt64 bytes, double percent, UInt64 total, Progress last) { }
		}

		public ProgressMsgBox progressMsgBoxView;
		private Timer timerProgress = new Timer();
		private Control _client;
		private ProgressStatus _status = ProgressStatus.Preparing;

		public ProgressMessageBox(Form owner, bool showTransfer, EventHandler timerTick)
		{
			_client = owner;
			progressMsgBoxView = new ProgressMsgBox();
			progressMsgBoxView.ShowTransferComponents(showTransfer);
			Picture = progressMsgBoxView;
			Picture.Visible = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			Text = Program.AppTitle;
			KeyPress += delegate(object sender, KeyPressEventArgs e) { e.Handled = progressMsgBoxView.HandleKey(e.KeyChar); };
			Resize += delegate { MessageBox.CenterInClient(this, _client); Picture.Visible = true; };
			timerProgress.Interval = 100;
			timerProgress.Tick += timerTick;
			timerProgress.Enabled = true;
			FitSize();
		}

		public void SetStatus(ProgressStatus status)
		{
			_status = status;
		}

		public void SetDownloadProgress(double percent, double percent_transfer, long seconds_remaining)
		{
			OnUi(delegate { progressMsgBoxView.SetProgress(percent, percent_transfer, seconds_remaining, _status); });
		}

		public void SetCurrentMap(string action_name, string region_name, int region_index, int region_count)
		{
			OnUi(delegate { progressMsgBoxView.SetCurrentRegion(action_name, region_name, region_index, region_count); });
		}

		public void EnableCancel(bool enable)
		{
			OnUi(delegate { progressMsgBoxView.EnableCancel(enable); FitSize(); });
		}

		public new void Close()
		{
			OnUi(delegate { timerProgress.Enabled = false; base.Close(); });
		}

		private void FitSize()
		{
			Size = new System.Drawing.Size((int)progressMsgBoxView.Width + 1, (int)progressMsgBoxView.Height + 5);
		}

		private void OnUi(MethodInvoker action)
		{
			if (InvokeRequired)
				BeginInvoke(action);
			else
				action();
		}
	}
}
