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
			WebResponse response = null;
			FileStream file = null;
			bool bComplete = false;
			try
			{
				response = WebRequest.Create(url).GetResponse();
				file = new FileStream(fileName, FileMode.Create);
				bComplete = this.readResponse(response.GetResponseStream(), file);
			}
			finally
			{
				this.endDownload(response);
				if(file != null) file.Close();
				if(file != null && bComplete == false) File.Delete(fileName);
			}
		}

		/// <summary>
		/// Downloads the URL into memory and returns it at position 0, or null when stopped.
		/// </summary>
		public MemoryStream DownloadData(string url)
		{
			this.beginDownload();
			WebResponse response = null;
			try
			{
				response = WebRequest.Create(url).GetResponse();
				MemoryStream data = new MemoryStream();
				if(this.readResponse(response.GetResponseStream(), data) == false) return null;
				data.Position = 0;
				return data;
			}
			finally
			{
				this.endDownload(response);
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
		private void endDownload(WebResponse response)
		{
			if(response != null) response.Close();
			this.bDownloading = false;
		}
		private bool readResponse(Stream source, Stream target)
		{
			byte[] buffer = new byte[ChunkSize];
			long completeSize = 0;
			int sizeSinceEvent = 0;
			DateTime lastEvent = DateTime.Now;
			int read;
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
			if(evtDownloadComplete != null) evtDownloadComplete();
			return true;
		}
		#endregion
	}
}
