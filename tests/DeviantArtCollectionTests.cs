/*
 * Runs DeviantArtCollection and Download against a SiteStub, a local Python stub that the
 * process's proxy setting points at. The collection tests check which listing lines become entries
 * and that a listing frees its connection. The download test checks that a 404 throws before any
 * file is made.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using Norbevan.Internet;
using Xunit;

namespace DeviantReader.Tests
{
	public class DeviantArtCollectionTests
	{
		[Fact]
		public void StartReadingSkipsLinesWithoutJpgAndKeysThumbnailsByFileName()
		{
			using(SiteStub site = new SiteStub())
			{
				site.AddWallpaper("abstract/1024x768/a.jpg", 16);
				site.AddWallpaper("abstract/1024x768/b.png", 16);
				site.AddWallpaper("abstract/1024x768/c.jpg", 16);
				DeviantArtCollection collection = new DeviantArtCollection(Section.Abstract, Resolution.Res1024x768, JumpLength.Jump6, 0);

				// The .png line is not counted, so two of the three wallpapers are read.
				Assert.Equal(2, collection.StartReading());

				// Six slots are expected with Jump6, and the slots after the two wallpapers found
				// stay null.
				Assert.Equal(new string[] {"a.jpg", "c.jpg", null, null, null, null}, collection.FileNames);
				Assert.Equal(new string[] {"/i/abstract/1024x768/a.jpg", "/i/abstract/1024x768/c.jpg", null, null, null, null}, collection.DownloadPaths);
				Assert.Equal(new string[] {"a.jpg", "c.jpg"}, collection.ThumbNails.Keys.Cast<string>().OrderBy(k => k));
				// Each thumbnail must decode to a Bitmap.
				Assert.All(collection.ThumbNails.Values.Cast<object>(), thumbnail => Assert.IsType<Bitmap>(thumbnail));
			}
		}

		[Fact]
		public void StartReadingFreesTheConnectionForTheNextPages()
		{
			using(SiteStub site = new SiteStub())
			{
				site.AddWallpaper("anime/640x480/a.jpg", 16);
				// Two unfreed listings would hold both connections the proxy allows.
				int read = 0;
				// Offsets 0, 1 and 2 run one after another, and the single wallpaper is counted
				// once in the total of 1.
				for(int offset = 0; offset < 3; offset++) read += new DeviantArtCollection(Section.Anime, Resolution.Res640x480, JumpLength.Jump6, offset).StartReading();
				Assert.Equal(1, read);
			}
		}
	}

	public class DownloadTests
	{
		[Fact]
		public void DownloadFileThrowsOnA404AndLeavesNoFile()
		{
			using(SiteStub site = new SiteStub())
			{
				string file = Path.Combine(site.Folder, "missing.jpg");
				// GetResponse throws before the FileStream is created, so DownloadFile has no file
				// to delete and none exists.
				Assert.Throws<WebException>(() => new Download().DownloadFile("http://images2.deviantart.com/i/abstract/1024x768/missing.jpg", file));
				Assert.False(File.Exists(file));
			}
		}
	}
}
