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

				Assert.Equal(2, collection.StartReading());

				Assert.Equal(new string[] {"a.jpg", "c.jpg", null, null, null, null}, collection.FileNames);
				Assert.Equal(new string[] {"/i/abstract/1024x768/a.jpg", "/i/abstract/1024x768/c.jpg", null, null, null, null}, collection.DownloadPaths);
				Assert.Equal(new string[] {"a.jpg", "c.jpg"}, collection.ThumbNails.Keys.Cast<string>().OrderBy(k => k));
				Assert.All(collection.ThumbNails.Values.Cast<object>(), thumbnail => Assert.IsType<Bitmap>(thumbnail));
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
				Assert.Throws<WebException>(() => new Download().DownloadFile("http://images2.deviantart.com/i/abstract/1024x768/missing.jpg", file));
				Assert.False(File.Exists(file));
			}
		}
	}
}
