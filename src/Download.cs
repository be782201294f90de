using System;
using System.IO;
using System.Net;

namespace Norbevan.Internet
{
	public delegate void DownloadSizeEventHandler(int size, long completeDownloadSize);
	public delegate void DonwloadCompleteEventHandler();
	public delegate void DonwloadCanceledEventHandler();

	/// <summary>
	/// Downloads a URL in chunks into a file or into memory, reports the size while it comes in
	/// and can be stopped from another thread.
	/// </summary>
	public class Download
	{
		public event DownloadSizeEventHandler evtDownloadSizeChanged;
		public event DonwloadCompleteEventHandler evtDownloadComplete;
		public event DonwloadCanceledEventHandler evtDownloadCanceled;

		private const int ChunkSize = 4096;

		private int updateInterval = 1000;
		private volatile bool bDownloading = false;
		private volatile bool bStopDownload = false;

		/// <summary>
		/// Saves the URL into the file. An HTTP error or an unreachable host throws the
		/// WebException before the file is made; a stopped or failed download leaves no file.
		/// </summary>
		public void DownloadFile(string url, string fileName)
		{
			this.beginDownload();
			try
			{
				WebResponse response = WebRequest.Create(url).GetResponse();
				FileStream file = new FileStream(fileName, FileMode.Create);
				bool bComplete = false;
				try
				{
					bComplete = this.readResponse(response, file);
				}
				finally
				{
					file.Close();
					if(bComplete == false) File.Delete(fileName);
				}
			}
			finally
			{
				this.bDownloading = false;
			}
		}

		/// <summary>
		/// Downloads the URL into memory and returns it at position 0, or null when stopped.
		/// </summary>
		public MemoryStream DownloadData(string url)
		{
			this.beginDownload();
			try
			{
				MemoryStream data = new MemoryStream();
				if(this.readResponse(WebRequest.Create(url).GetResponse(), data) == false) return null;
				data.Position = 0;
				return data;
			}
			finally
			{
				this.bDownloading = false;
			}
		}

		/// <summary>
		/// Ends the running download at its next chunk; does nothing while none runs.
		/// </summary>
		public void StopDownload()
		{
			if(this.bDownloading == true)
			{
				this.bStopDownload = true;
				if(evtDownloadCanceled != null) evtDownloadCanceled();
			}
		}

		/// <summary>
		/// Milliseconds between two size events.
		/// </summary>
		public int UpdateInterval
		{
			get
			{
				return this.updateInterval;
			}
			set
			{
				this.updateInterval = value;
			}
		}

		#region Private-Methods
		private void beginDownload()
		{
			this.bStopDownload = false;
			this.bDownloading = true;
		}
		private bool readResponse(WebResponse response, Stream target)
		{
			byte[] buffer = new byte[ChunkSize];
			long completeSize = 0;
			int sizeSinceEvent = 0;
			DateTime lastEvent = DateTime.Now;
			int read;
			try
			{
				Stream source = response.GetResponseStream();
				while((read = source.Read(buffer, 0, buffer.Length)) > 0)
				{
					if(this.bStopDownload == true) return false;
					target.Write(buffer, 0, read);
					completeSize += read;
					sizeSinceEvent += read;
					if(evtDownloadSizeChanged != null && (DateTime.Now - lastEvent).TotalMilliseconds >= this.updateInterval)
					{
						evtDownloadSizeChanged(sizeSinceEvent, completeSize);
						sizeSinceEvent = 0;
						lastEvent = DateTime.Now;
					}
				}
			}
			finally
			{
				response.Close();
			}
			if(evtDownloadComplete != null) evtDownloadComplete();
			return true;
		}
		#endregion
	}
}
