/*
 * Downloads catalogue items onto the card with the progress window open: the maps service fetches
 * and unpacks every region and voice below the items on the worker thread. For the shop, a package
 * of plain URLs (NewPackage, AddToPackage) is fetched first into the card's guides folder
 * (DownloadEx). The result goes to the caller's completion delegate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MSAPINET;

namespace MapLoader20
{
	class Downloader : ProgressWorker
	{
		private List<DownloadItem> _items;
		private List<URLInfo> _package;

		public Downloader(DriveInfo drive, Form1.DownloadCompleteDelegate onComplete, object complete_param)
			: base(drive, onComplete, complete_param)
		{
			worker_thread.DoWork += delegate { msapi_result = DownloadPackage(); if (msapi_result == MSAPI.Result.rOK) msapi_result = DownloadItems(); };
			worker_thread.RunWorkerCompleted += delegate { Finish(); };
		}

		public void Download(List<DownloadItem> items, Int64 size)
		{
			_package = null;
			DownloadEx(items, size);
		}

		public void NewPackage()
		{
			_package = new List<URLInfo>();
		}

		public void AddToPackage(URLInfo url)
		{
			_package.Add(url);
		}

		public void DownloadEx(List<DownloadItem> items, Int64 size)
		{
			if (worker_thread.IsBusy || !CreateProgressWindow())
				return;
			_items = items;
			worker_thread.RunWorkerAsync();
		}

		private MSAPI.Result DownloadItems()
		{
			List<uint> ids = new List<uint>();
			foreach (DownloadItem item in _items)
				ids.Add(item.id());
			if (ids.Count == 0)
				return MSAPI.Result.rOK;
			ulong download_size = 0, content_size = 0;
			List<DownloadItem> leaves = new List<DownloadItem>();
			Program.Get_MSAPI.get_download_size(ids, ref download_size, ref content_size, leaves);
			SetItemCount(leaves.Count);
			return Program.Get_MSAPI.download(ids);
		}

		private MSAPI.Result DownloadPackage()
		{
			if (_package == null)
				return MSAPI.Result.rOK;
			try
			{
				string folder = Path.Combine(_drive.Drive.home_path(), "guides");
				Directory.CreateDirectory(folder);
				foreach (URLInfo url in _package)
				{
					byte[] data;
					if (!AppHelpers.DownloadFile(url.m_url, null, null, out data))
						return MSAPI.Result.rInternet_Error;
					File.WriteAllBytes(Path.Combine(folder, Path.GetFileName(new Uri(url.m_url).LocalPath)), data);
				}
				return MSAPI.Result.rOK;
			}
			catch (IOException) { return MSAPI.Result.rCard_Write_Error; }
		}
	}
}
