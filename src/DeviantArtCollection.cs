/*
 * Reads one wallpaper listing page and collects a file name, a download path and a thumbnail
 * bitmap for each entry. The constructor builds the page URL from section, resolution, page size
 * and offset, and sizes the arrays to the page size. StartReading streams the page line by line,
 * parses each thumbnail line with the substring helpers and fills the arrays and hashtable in
 * step, reporting through StatusChanged. StopReading may be called from another thread to end
 * reading early.
 */
using System;
using System.Net;
using System.Drawing;
using System.IO;
using System.Collections;
using Norbevan.Internet;
namespace DeviantReader
{
	/// <summary>
	/// StartReading sends Text with a full message, and Reading or Ready with a detail that follows
	/// the kind.
	/// </summary>
	public delegate void StatusChanged(StatusType status, string text);
	public enum StatusType
	{
		Reading,
		Ready,
		Text,
		Downloading
	}
	public class DeviantArtCollection
	{
		public event StatusChanged StatusChanged;

		/// <summary>
		/// Set by StopReading, possibly from another thread, and checked once per line.
		/// </summary>
		private bool bStopReading = false;

		private string url;
		private string[] filenames;
		private string[] downloadPaths;
		private string tnImagePath;
		/// <summary>
		/// Keyed by file name; a thumbnail that failed to load is stored as null.
		/// </summary>
		private Hashtable thumbnails;
		private StreamReader reader;
		private Section wallpaperSection;

		private WebClient wClient = new WebClient();
		private Download dClass;

		public DeviantArtCollection(Section section, Resolution res, JumpLength jump, int start)
		{
			this.wallpaperSection = section;
			// One slot per entry the page can list; unfilled slots stay null, which MainForm
			// checks for.
			this.filenames = new string[(int)jump];
			this.downloadPaths = new string[(int)jump];
			this.thumbnails = new Hashtable();
			// Example: Anime, Res1024x768, Jump6 and start 12 give limit=6, res=3, offset=12 and
			// the path segment "anime".
			url = string.Format("http://wp.deviantart.com/wallpaper/{0}/?limit={1}&res={2}&offset={3}", section.ToString().ToLower(), (int)jump, (int)res, start);
			
			dClass = new Download();
		}

		/// <summary>
		/// Returns the number of entries parsed, which is also the next free slot; a line whose
		/// markers are missing makes Substring throw ArgumentOutOfRangeException, and that line is
		/// skipped without taking a slot.
		/// </summary>
		public int StartReading()
		{
			int returnValue = 0;
			string line;
			try
			{
				ChangeStatus(StatusType.Text, "Getting Connection...");
				reader = new StreamReader(wClient.OpenRead(url));
				ChangeStatus(StatusType.Reading, "...");
				while ((line = reader.ReadLine()) != null && bStopReading == false)
				{
					if (line.IndexOf("<a class=\"thumbnail ") > -1)
					{
						try
						{
							string filename = this.getFilenameFromLine(line);
							filenames[returnValue] = filename;
							downloadPaths[returnValue] = this.getDownloadPathFromLine(line);
							tnImagePath = this.getThumbnailPathFromLine(line);
							ChangeStatus(StatusType.Reading, " Thumbnail: " + filename + "...");
							// Each thumbnail is fetched before the next line is read.
							thumbnails[filename] = this.getThumbnail(tnImagePath);
							returnValue++;
						}
						catch (ArgumentOutOfRangeException)
						{
							//Invalid Thumbnail
						}
					}
				}
				ChangeStatus(StatusType.Ready, "");
				
			}
			catch(Exception e)
			{
				throw e;
			}
			finally
			{
				// Closing the listing frees its connection for the next page's request, also when
				// the read failed.
				if(reader != null) reader.Close();
			}
			return returnValue;
		}

		#region Private-Methods
		private void ChangeStatus(StatusType status, string text)
		{
			if(StatusChanged != null) StatusChanged(status, text);
		}
		private Bitmap getThumbnail(string path)
		{
			try
			{
				return new Bitmap(dClass.DownloadData(path));
			}
			catch
			{
				return null;
			}
		}
		/// <summary>
		/// The last path segment: "/i/a/pic.jpg" gives "pic.jpg".
		/// </summary>
		private string getFilenameFromLine(string theLine)
		{
			string downloadPath = getDownloadPathFromLine(theLine);
			int startindex = downloadPath.LastIndexOf("/") + 1;
			return downloadPath.Substring(startindex);
		}
		/// <summary>
		/// Runs from the first "/i/" through the first ".jpg"; the thumbnail parser ends at the
		/// same ".jpg".
		/// </summary>
		private string getDownloadPathFromLine(string theLine)
		{
			int startindex = theLine.IndexOf("/i/");
			int endindex = theLine.IndexOf(".jpg") + 4;
			return theLine.Substring(startindex, endindex - startindex);
		}
		private string getThumbnailPathFromLine(string theLine)
		{
			// 10 is the length of the prefix <img src=", so the URL starts right after the quote.
			int startindex = theLine.IndexOf("<img src=\"") + 10;
			int endindex = theLine.IndexOf(".jpg") + 4;
			return theLine.Substring(startindex, endindex - startindex);
		}
		#endregion

		/// <summary>
		/// Stops a running thumbnail download, then flags the line loop so reading ends after the
		/// current line.
		/// </summary>
		public void StopReading()
		{
			dClass.StopDownload();
			this.bStopReading = true;
		}
		public string Url
		{
			get
			{
				return this.url;
			}
		}
		public string[] FileNames
		{
			get
			{
				return this.filenames;
			}
		}
		public string[] DownloadPaths
		{
			get
			{
				return this.downloadPaths;
			}
		}
		public Hashtable ThumbNails
		{
			get
			{
				return this.thumbnails;
			}
		}
	}
	public enum Resolution
	{
		ResAll = 0,
		Res640x480 = 1,
		Res800x600 = 2,
		Res1024x768 = 3,
		Res1152x864 = 4,
		Res1280x960 = 5,
		Res1280x1024 = 6,
		Res1600x1200 = 7
	}
	public enum JumpLength
	{
		Jump6 = 6,
		Jump12 = 12,
		Jump24 = 24,
		Jump42 = 42,
		Jump60 = 60,
	}
	public enum Section
	{
		Abstract = 0,
		Anime = 1
	}
}
