using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using Xunit;

// The proxy setting is one for the whole process, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DeviantReader.Tests
{
	/// <summary>
	/// Starts stubs/deviantart.py on a free 127.0.0.1 port over a new folder, and points the
	/// process's proxy setting at it.
	/// </summary>
	internal sealed class SiteStub : IDisposable
	{
		public readonly string Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		private readonly Process process;

		public SiteStub(params string[] downHosts)
		{
			Directory.CreateDirectory(this.Folder);
			string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "deviantart.py");
			string down = string.Concat(Array.ConvertAll(downHosts, h => " --down " + h));
			ProcessStartInfo info = new ProcessStartInfo("python3", "\"" + script + "\" --port 0" + down + " \"" + this.Folder + "\"");
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			this.process = Process.Start(info);
			string line = this.process.StandardOutput.ReadLine();
			WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", int.Parse(line.Substring(line.LastIndexOf(':') + 1)));
		}

		/// <summary>
		/// Draws a noisy JPEG of the given width and height, puts it into the site's folder and
		/// returns its bytes.
		/// </summary>
		public byte[] AddWallpaper(string relativePath, int size)
		{
			Random random = new Random(relativePath.GetHashCode());
			MemoryStream data = new MemoryStream();
			using(Bitmap bitmap = new Bitmap(size, size))
			{
				for(int x = 0; x < size; x++)
					for(int y = 0; y < size; y++)
						bitmap.SetPixel(x, y, Color.FromArgb(random.Next(256), random.Next(256), random.Next(256)));
				bitmap.Save(data, ImageFormat.Jpeg);
			}
			string path = Path.Combine(this.Folder, relativePath);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, data.ToArray());
			return data.ToArray();
		}

		public void Dispose()
		{
			this.process.Kill();
			this.process.WaitForExit();
			Directory.Delete(this.Folder, true);
		}
	}
}
