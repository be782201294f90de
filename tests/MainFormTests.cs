/*
 * Drives MainForm through reflection on its private controls, fields and methods, against the
 * SiteStub site. Most tests go through the Start helper, which runs the download work on the test
 * thread so that every file is written before the asserts. One test clicks the real start button
 * instead and pumps messages until the worker ends. The tests cover saving a range of wallpapers,
 * falling back to the other image host, cancelling and restarting, reading pages at a flat stack
 * depth, the size text and enabling controls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Norbevan.Internet;
using Xunit;

namespace DeviantReader.Tests
{
	public class MainFormTests
	{
		/// <summary>
		/// GetField returns null for an unknown or public name, so a wrong name fails here with a
		/// NullReferenceException.
		/// </summary>
		internal static object Field(object target, string name)
		{
			return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
		}

		/// <summary>
		/// The form as Main makes it, loaded.
		/// </summary>
		private static MainForm LoadedForm()
		{
			MainForm form = new MainForm();
			// Show raises the form's Load event, which the list and control tests depend on.
			form.Show();
			return form;
		}

		/// <summary>
		/// The values must lie within each NumericUpDown's range, or setting Value throws.
		/// </summary>
		private static void Choose(MainForm form, Resolution resolution, Section section, int startIndex, int numberOfDownloads, string saveDir)
		{
			((ComboBox)Field(form, "cmbResolution")).SelectedItem = resolution;
			((ComboBox)Field(form, "cmbSection")).SelectedItem = section;
			((NumericUpDown)Field(form, "nStartIndex")).Value = startIndex;
			((NumericUpDown)Field(form, "nOfDl")).Value = numberOfDownloads;
			((TextBox)Field(form, "txtSaveDir")).Text = saveDir;
		}

		/// <summary>
		/// What Start does, with its worker's work run on this thread.
		/// </summary>
		private static void Start(MainForm form)
		{
			// The cancel flag is cleared first, so a click on Cancel in an earlier run cannot stop
			// this one.
			typeof(MainForm).GetField("cancelDownload", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, false);
			// Type.EmptyTypes selects the parameterless startReading, and an exception thrown
			// inside it comes out wrapped in a TargetInvocationException.
			typeof(MainForm).GetMethod("startReading", BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null).Invoke(form, null);
		}

		[Fact]
		public void LoadFillsResolutionAndSectionListsWithTheEnumValues()
		{
			using(MainForm form = LoadedForm())
			{
				ComboBox cmbResolution = (ComboBox)Field(form, "cmbResolution");
				ComboBox cmbSection = (ComboBox)Field(form, "cmbSection");
				// Both lists are sorted first, so only their contents are compared and not their
				// order.
				Assert.Equal((Resolution[])Enum.GetValues(typeof(Resolution)), cmbResolution.Items.Cast<Resolution>().OrderBy(r => r).ToArray());
				Assert.Equal((Section[])Enum.GetValues(typeof(Section)), cmbSection.Items.Cast<Section>().OrderBy(s => s).ToArray());
			}
		}

		[Fact]
		public void StartSavesTheChosenWallpapersPageAfterPageFromTheFirstImageHost()
		{
			using(SiteStub site = new SiteStub("images.deviantart.com"))
			using(MainForm form = LoadedForm())
			{
				// There are nine slots so that wallpapers[i] holds w{i}, with slot 0 unused.
				byte[][] wallpapers = new byte[9][];
				for(int i = 1; i <= 8; i++) wallpapers[i] = site.AddWallpaper("abstract/1024x768/w" + i + ".jpg", 16);
				// Listed first were the resolution or the section not asked for.
				site.AddWallpaper("abstract/800x600/a.jpg", 16);
				site.AddWallpaper("anime/1024x768/a.jpg", 16);
				string save = Directory.CreateDirectory(Path.Combine(site.Folder, "save")).FullName;
				File.WriteAllText(Path.Combine(save, "w3.jpg"), "kept");
				// Start index 1 with seven downloads skips w1 and takes w2 through w8.
				Choose(form, Resolution.Res1024x768, Section.Abstract, 1, 7, save);

				Start(form);

				Assert.Equal(new string[] {"w2.jpg", "w3.jpg", "w4.jpg", "w5.jpg", "w6.jpg", "w7.jpg", "w8.jpg"}, Directory.GetFiles(save).Select(Path.GetFileName).OrderBy(n => n));
				// The existing w3.jpg keeps its text, so the byte comparison below leaves out
				// index 3.
				Assert.Equal("kept", File.ReadAllText(Path.Combine(save, "w3.jpg")));
				foreach(int i in new int[] {2, 4, 5, 6, 7, 8}) Assert.Equal(wallpapers[i], File.ReadAllBytes(Path.Combine(save, "w" + i + ".jpg")));
				// After the run, a preview image is shown, the status reads Ready... and the start
				// button is enabled again.
				Assert.NotNull(((PictureBox)Field(form, "pictureBox")).Image);
				Assert.Equal("Ready...", ((StatusBar)Field(form, "statusBar")).Text);
				Assert.True(((Button)Field(form, "cmdStart")).Enabled);
			}
		}

		[Fact]
		public void StartTakesTheSecondImageHostWhenTheFirstFails()
		{
			using(SiteStub site = new SiteStub("images2.deviantart.com"))
			using(MainForm form = LoadedForm())
			{
				byte[] wallpaper = site.AddWallpaper("anime/640x480/w1.jpg", 16);
				string save = Directory.CreateDirectory(Path.Combine(site.Folder, "save")).FullName;
				Choose(form, Resolution.Res640x480, Section.Anime, 0, 1, save);

				Start(form);

				Assert.Equal(wallpaper, File.ReadAllBytes(Path.Combine(save, "w1.jpg")));
			}
		}

		[Fact]
		public void CancelWhileAFileComesInEndsItAndALaterStartDownloadsAgain()
		{
			using(SiteStub site = new SiteStub())
			using(MainForm form = LoadedForm())
			{
				// The larger image must need more than one 4096-byte chunk, because the stop flag
				// is checked only when a later chunk arrives.
				byte[] large = site.AddWallpaper("abstract/1024x768/w1.jpg", 256);
				byte[] small = site.AddWallpaper("abstract/1024x768/w2.jpg", 16);
				string save = Directory.CreateDirectory(Path.Combine(site.Folder, "save")).FullName;
				Choose(form, Resolution.Res1024x768, Section.Abstract, 0, 2, save);
				Download download = (Download)Field(form, "dClass");
				// An interval of 0 makes the size event fire after every chunk, because the
				// elapsed time is always at least 0.
				download.UpdateInterval = 0;
				Button btnCancel = (Button)Field(form, "btnCancel");
				// Pressing Cancel inside the size event stops the download in mid-file, and
				// DownloadFile then deletes the partial file.
				DownloadSizeEventHandler pressCancel = delegate(int size, long completeDownloadSize) { btnCancel.PerformClick(); };
				download.evtDownloadSizeChanged += pressCancel;

				Start(form);

				// The cancelled run leaves no file, including the w2.jpg that was never started.
				Assert.Empty(Directory.GetFiles(save));
				Assert.True(((Button)Field(form, "cmdStart")).Enabled);

				download.evtDownloadSizeChanged -= pressCancel;
				// This click comes while no download runs, and the next Start must still save both
				// files in full.
				btnCancel.PerformClick();
				Start(form);

				Assert.Equal(large, File.ReadAllBytes(Path.Combine(save, "w1.jpg")));
				Assert.Equal(small, File.ReadAllBytes(Path.Combine(save, "w2.jpg")));
			}
		}

		[Fact]
		public void StartLeavesTheControlsToTheFormsThreadWhileItsWorkerDownloads()
		{
			using(SiteStub site = new SiteStub())
			using(MainForm form = LoadedForm())
			{
				byte[] wallpaper = site.AddWallpaper("abstract/1024x768/w1.jpg", 16);
				string save = Directory.CreateDirectory(Path.Combine(site.Folder, "save")).FullName;
				Choose(form, Resolution.Res1024x768, Section.Abstract, 0, 1, save);
				Button cmdStart = (Button)Field(form, "cmdStart");
				// Mono then throws where another thread sets a control, as .NET does under a debugger.
				Control.CheckForIllegalCrossThreadCalls = true;
				Thread worker = null;
				try
				{
					// PerformClick runs the form's real start handler, which does its work on
					// another thread.
					cmdStart.PerformClick();
					worker = (Thread)Field(form, "t");
					// DoEvents pumps this thread's messages every 10 ms so the form's thread can
					// serve the worker; the loop ends when the worker finishes or after 20
					// seconds.
					for(DateTime end = DateTime.Now.AddSeconds(20); worker.IsAlive == true && DateTime.Now < end; Thread.Sleep(10)) Application.DoEvents();
				}
				finally
				{
					// The flag is process-wide, so it is reset here so that later tests are not
					// affected.
					Control.CheckForIllegalCrossThreadCalls = false;
					// A worker that hangs must not keep the test run waiting.
					if(worker != null && worker.IsAlive == true) worker.Abort();
				}

				Assert.Equal(wallpaper, File.ReadAllBytes(Path.Combine(save, "w1.jpg")));
				Assert.Equal("Ready...", ((StatusBar)Field(form, "statusBar")).Text);
				Assert.True(cmdStart.Enabled);
			}
		}

		[Fact]
		public void UnlimitedDownloadsReadEachPageAtTheSameStackDepth()
		{
			using(SiteStub site = new SiteStub())
			using(MainForm form = LoadedForm())
			{
				site.AddWallpaper("abstract/1024x768/w1.jpg", 16);
				// With unlimited checked, the handler's third click on Cancel is what ends the
				// run.
				Choose(form, Resolution.Res1024x768, Section.Abstract, 0, 1, Directory.CreateDirectory(Path.Combine(site.Folder, "save")).FullName);
				((CheckBox)Field(form, "cbxUnlimited")).Checked = true;
				StatusBar statusBar = (StatusBar)Field(form, "statusBar");
				Button btnCancel = (Button)Field(form, "btnCancel");
				List<int> depths = new List<int>();
				// Each time the status shows Getting Connection..., which is once per page read,
				// the current stack depth is recorded.
				statusBar.TextChanged += delegate
				{
					if(statusBar.Text != "Getting Connection...") return;
					depths.Add(new StackTrace().FrameCount);
					if(depths.Count == 3) btnCancel.PerformClick();
				};

				Start(form);

				Assert.Equal(3, depths.Count);
				// If each page were read by a nested call, the third depth would be larger than
				// the first.
				Assert.Equal(depths[0], depths[2]);
			}
		}

		/// <summary>
		/// Size 999 stays in bytes, 2500 / 1000 gives 2.5 KByte, and 1234567 / 1000000 = 1.23 gives
		/// 1.2 MByte.
		/// </summary>
		[Theory]
		[InlineData(999, "999 Byte")]
		[InlineData(2500, "2.5 KByte")]
		[InlineData(1234567, "1.2 MByte")]
		public void DownloadSizeReadsInByteKByteOrMByte(long completeDownloadSize, string text)
		{
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			// The invariant culture fixes the decimal separator to a point, as in the expected
			// text.
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			try
			{
				using(MainForm form = new MainForm())
				{
					// The chunk size is passed as 0, so the text depends only on the complete
					// size.
					typeof(MainForm).GetMethod("downloadSizeChanged", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] {0, completeDownloadSize});
					Assert.Equal("Downloading file... " + text, ((StatusBar)Field(form, "statusBar")).Text);
				}
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		[Fact]
		public void UnlimitedDownloadsDisableTheNumberOfDownloads()
		{
			using(MainForm form = LoadedForm())
			{
				CheckBox cbxUnlimited = (CheckBox)Field(form, "cbxUnlimited");
				NumericUpDown nOfDl = (NumericUpDown)Field(form, "nOfDl");
				// Checking unlimited disables nOfDl, and unchecking it enables nOfDl again.
				cbxUnlimited.Checked = true;
				Assert.False(nOfDl.Enabled);
				cbxUnlimited.Checked = false;
				Assert.True(nOfDl.Enabled);
			}
		}
	}
}
