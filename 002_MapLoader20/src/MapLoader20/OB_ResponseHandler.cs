/*
 * Catches the reply to the shop's "?op=download" navigation for PelvatiaResponse. The browser
 * control here has no engine to hand over what it receives, so the handler requests the navigated
 * URL itself and keeps the reply's body. One run at a time: StartResponse, Wait4response, StopResponse.
 */
using System;
using System.Threading;

namespace MapLoader20
{
	public sealed class OB_ResponseHandler
	{
		static readonly OB_ResponseHandler instance = new OB_ResponseHandler();
		readonly ManualResetEvent _done = new ManualResetEvent(false);
		bool _running;
		bool _received;
		byte[] _response = new byte[0];

		public static OB_ResponseHandler Instance
		{
			get { return instance; }
		}

		// the "?op=download" URL being navigated to; set before StartResponse
		public Uri Url;

		public byte[] Response
		{
			get { return _response; }
		}

		public bool StartResponse()
		{
			lock (this)
			{
				if (_running || Url == null)
					return false;
				_running = true;
				_received = false;
				_response = new byte[0];
				_done.Reset();
				Uri url = Url;
				ThreadPool.QueueUserWorkItem(delegate { Fetch(url); });
				return true;
			}
		}

		void Fetch(Uri url)
		{
			byte[] body;
			_received = AppHelpers.DownloadFile(url.ToString(), null, null, out body);
			if (_received)
				_response = body;
			_done.Set();
		}

		// true when the reply arrived within ms milliseconds
		public bool Wait4response(int ms)
		{
			return _done.WaitOne(ms) && _received;
		}

		public void StopResponse()
		{
			lock (this)
			{
				_running = false;
				Url = null;
			}
		}
	}
}
