/*
 * Lets the user pick resolution, section, start index, a download count and a save folder, then
 * downloads wallpapers page by page on a worker thread. cmdStart_Click starts startReading, which
 * builds a DeviantArtCollection six entries at a time from the current offset, has it parse the
 * page, and saves each new file through the shared Download object, trying a second host when the
 * first fails. The worker reaches controls through readControl and setControl. The shared
 * cancelDownload flag ends the run; Cancel sets it, and so does the worker when the count is
 * reached. Download progress events are shown in the status bar.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Threading;
using Norbevan.Internet;

namespace DeviantReader
{
	public class MainForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.FolderBrowserDialog folderBrowser;
		private System.Windows.Forms.TextBox txtSaveDir;
		private System.Windows.Forms.NumericUpDown nOfDl;
		private System.Windows.Forms.NumericUpDown nStartIndex;
		private System.Windows.Forms.StatusBar statusBar;
		private System.Windows.Forms.GroupBox gbPreview;
		private System.Windows.Forms.GroupBox gbSettings;
		private System.Windows.Forms.Button cmdStart;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnSelectDir;
		private System.Windows.Forms.ComboBox cmbResolution;
		private System.Windows.Forms.ComboBox cmbSection;
		private System.Windows.Forms.Label lblFilename;
		private System.Windows.Forms.Label lblStart;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		
		private System.Windows.Forms.MenuItem menuFile;
		private System.Windows.Forms.MenuItem menuFileExit;
		private System.Windows.Forms.MenuItem menuHelp;
		private System.Windows.Forms.MenuItem menuInfo;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.CheckBox cbxUnlimited;

		private System.Windows.Forms.PictureBox pictureBox;

		/// <summary>
		/// The collection for the page being read; replaced for each page and used by Cancel to
		/// stop its reading.
		/// </summary>
		private DeviantArtCollection ic;

		private Thread t;
		/// <summary>
		/// Written by the Cancel button and by the worker; checked before each entry.
		/// </summary>
		private bool cancelDownload = false;

		private Download dClass;

		public MainForm()
		{
			InitializeComponent();
			dClass = new Download();
			dClass.evtDownloadSizeChanged+=new DownloadSizeEventHandler(downloadSizeChanged);
			dClass.evtDownloadComplete+=new DonwloadCompleteEventHandler(dClass_evtDownloadComplete);
			dClass.evtDownloadCanceled+=new DonwloadCanceledEventHandler(dClass_evtDownloadCanceled);
			dClass.UpdateInterval = 1000;
			// The save folder starts as the program's own folder.
			txtSaveDir.Text = Application.StartupPath;
		}
		
		#region Private-Methods
		// The worker thread reads and sets the controls through these two, which run themselves
		// on the form's thread; once the form is disposed, reading takes the value as it stands
		// and setting does nothing. Only a CheckBox's Checked, which touches no window, is read
		// directly.
		private delegate object ReadControlHandler(Control control);
		private delegate void SetControlHandler(Control control, object value);

		/// <summary>
		/// The Value of a NumericUpDown, the SelectedItem of a ComboBox, else the Text.
		/// </summary>
		private object readControl(Control control)
		{
			// Invoke runs this same method on the form's thread, where InvokeRequired is false,
			// and returns its result; a NumericUpDown yields a boxed decimal, hence the callers'
			// (int)(decimal) casts.
			if(this.InvokeRequired == true && this.IsDisposed == false) return this.Invoke(new ReadControlHandler(this.readControl), new object[] {control});
			if(control is NumericUpDown) return ((NumericUpDown)control).Value;
			if(control is ComboBox) return ((ComboBox)control).SelectedItem;
			return control.Text;
		}

		/// <summary>
		/// Sets Enabled to a bool, else the Image of a PictureBox or the Text.
		/// </summary>
		private void setControl(Control control, object value)
		{
			if(this.InvokeRequired == true)
			{
				if(this.IsDisposed == false) this.Invoke(new SetControlHandler(this.setControl), new object[] {control, value});
				return;
			}
			if(value is bool) control.Enabled = (bool)value;
			else if(control is PictureBox) ((PictureBox)control).Image = (Image)value;
			else control.Text = (string)value;
		}

		/// <summary>
		/// Other kinds show the kind name with the text appended: Reading plus " Thumbnail:
		/// pic.jpg..." gives "Reading Thumbnail: pic.jpg...".
		/// </summary>
		private void StatusChanged(StatusType status, string text)
		{
			switch(status)
			{
				case StatusType.Text:
					this.setControl(statusBar, text);
					break;
				default:
					this.setControl(statusBar, status.ToString() + text);
					break;
			}
		}
		#endregion

		
		#region Windows Form-Designer generierter Code
		private void InitializeComponent(){
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.cmdStart = new System.Windows.Forms.Button();
			this.gbSettings = new System.Windows.Forms.GroupBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.cmbSection = new System.Windows.Forms.ComboBox();
			this.cmbResolution = new System.Windows.Forms.ComboBox();
			this.lblStart = new System.Windows.Forms.Label();
			this.cbxUnlimited = new System.Windows.Forms.CheckBox();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuFile = new System.Windows.Forms.MenuItem();
			this.menuFileExit = new System.Windows.Forms.MenuItem();
			this.menuHelp = new System.Windows.Forms.MenuItem();
			this.menuInfo = new System.Windows.Forms.MenuItem();
			this.btnCancel = new System.Windows.Forms.Button();
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.gbPreview = new System.Windows.Forms.GroupBox();
			this.nOfDl = new System.Windows.Forms.NumericUpDown();
			this.lblFilename = new System.Windows.Forms.Label();
			this.nStartIndex = new System.Windows.Forms.NumericUpDown();
			this.label4 = new System.Windows.Forms.Label();
			this.txtSaveDir = new System.Windows.Forms.TextBox();
			this.btnSelectDir = new System.Windows.Forms.Button();
			this.folderBrowser = new System.Windows.Forms.FolderBrowserDialog();
			this.gbSettings.SuspendLayout();
			this.gbPreview.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nOfDl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nStartIndex)).BeginInit();
			this.SuspendLayout();
			// 
			// statusBar
			// 
			this.statusBar.Location = new System.Drawing.Point(0, 238);
			this.statusBar.Name = "statusBar";
			this.statusBar.Size = new System.Drawing.Size(432, 22);
			this.statusBar.TabIndex = 0;
			
			// 
			// cmdStart
			// 
			this.cmdStart.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.cmdStart.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdStart.Location = new System.Drawing.Point(135, 208);
			this.cmdStart.Name = "cmdStart";
			this.cmdStart.TabIndex = 1;
			this.cmdStart.Text = "Start";
			this.cmdStart.Click += new System.EventHandler(this.cmdStart_Click);
			// 
			// gbSettings
			// 
			this.gbSettings.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Bottom));
			this.gbSettings.Controls.Add(this.btnSelectDir);
			this.gbSettings.Controls.Add(this.txtSaveDir);
			this.gbSettings.Controls.Add(this.label4);
			this.gbSettings.Controls.Add(this.nStartIndex);
			this.gbSettings.Controls.Add(this.nOfDl);
			this.gbSettings.Controls.Add(this.label3);
			this.gbSettings.Controls.Add(this.label2);
			this.gbSettings.Controls.Add(this.label1);
			this.gbSettings.Controls.Add(this.cmbSection);
			this.gbSettings.Controls.Add(this.cmbResolution);
			this.gbSettings.Controls.Add(this.lblStart);
			this.gbSettings.Controls.Add(this.cbxUnlimited);
			this.gbSettings.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbSettings.Location = new System.Drawing.Point(8, 8);
			this.gbSettings.Name = "gbSettings";
			this.gbSettings.Size = new System.Drawing.Size(240, 192);
			this.gbSettings.TabIndex = 5;
			this.gbSettings.TabStop = false;
			this.gbSettings.Text = "Settings:";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(16, 131);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(120, 16);
			this.label3.TabIndex = 11;
			this.label3.Text = "Number of Downloads:";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 64);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(72, 23);
			this.label2.TabIndex = 9;
			this.label2.Text = "Section:";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 32);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 16);
			this.label1.TabIndex = 8;
			this.label1.Text = "Resolution:";
			// 
			// cmbSection
			// 
			this.cmbSection.Location = new System.Drawing.Point(88, 64);
			this.cmbSection.Name = "cmbSection";
			this.cmbSection.Size = new System.Drawing.Size(136, 21);
			this.cmbSection.TabIndex = 7;
			// 
			// cmbResolution
			// 
			this.cmbResolution.Location = new System.Drawing.Point(88, 32);
			this.cmbResolution.Name = "cmbResolution";
			this.cmbResolution.Size = new System.Drawing.Size(136, 21);
			this.cmbResolution.TabIndex = 6;
			// 
			// lblStart
			// 
			this.lblStart.Location = new System.Drawing.Point(16, 96);
			this.lblStart.Name = "lblStart";
			this.lblStart.Size = new System.Drawing.Size(64, 23);
			this.lblStart.TabIndex = 5;
			this.lblStart.Text = "Startindex:";
			// 
			// cbxUnlimited
			// 
			this.cbxUnlimited.Location = new System.Drawing.Point(144, 95);
			this.cbxUnlimited.Name = "cbxUnlimited";
			this.cbxUnlimited.Size = new System.Drawing.Size(90, 24);
			this.cbxUnlimited.TabIndex = 12;
			this.cbxUnlimited.Text = "Unlimited DL";
			this.cbxUnlimited.CheckedChanged += new System.EventHandler(this.cbxUnlimited_CheckedChanged);
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuFile,
																					 this.menuHelp});
			// 
			// menuFile
			// 
			this.menuFile.Index = 0;
			this.menuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuFileExit});
			this.menuFile.Text = "&File";
			// 
			// menuFileExit
			// 
			this.menuFileExit.Index = 0;
			this.menuFileExit.Text = "&Exit";
			this.menuFileExit.Click += new System.EventHandler(this.menuExit_Click);
			// 
			// menuHelp
			// 
			this.menuHelp.Index = 1;
			this.menuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuInfo});
			this.menuHelp.Text = "&?";
			// 
			// menuInfo
			// 
			this.menuInfo.Index = 0;
			this.menuInfo.Text = "&Info";
			this.menuInfo.Click += new System.EventHandler(this.menuInfo_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(215, 208);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// pictureBox
			// 
			this.pictureBox.Location = new System.Drawing.Point(27, 40);
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.Size = new System.Drawing.Size(115, 90);
			this.pictureBox.TabIndex = 7;
			this.pictureBox.TabStop = false;
			// 
			// gbPreview
			// 
			this.gbPreview.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right) 
				| System.Windows.Forms.AnchorStyles.Bottom));
			this.gbPreview.Controls.Add(this.lblFilename);
			this.gbPreview.Controls.Add(this.pictureBox);
			this.gbPreview.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbPreview.Location = new System.Drawing.Point(256, 8);
			this.gbPreview.Name = "gbPreview";
			this.gbPreview.Size = new System.Drawing.Size(168, 192);
			this.gbPreview.TabIndex = 8;
			this.gbPreview.TabStop = false;
			this.gbPreview.Text = "Preview:";
			// 
			// nOfDl
			// 
			this.nOfDl.Location = new System.Drawing.Point(142, 128);
			this.nOfDl.Maximum = new System.Decimal(new int[] {
																  1000,
																  0,
																  0,
																  0});
			this.nOfDl.Minimum = new System.Decimal(new int[] {
																  1,
																  0,
																  0,
																  0});
			this.nOfDl.Name = "nOfDl";
			this.nOfDl.Size = new System.Drawing.Size(82, 20);
			this.nOfDl.TabIndex = 13;
			this.nOfDl.Value = new System.Decimal(new int[] {
																10,
																0,
																0,
																0});
			// 
			// lblFilename
			// 
			this.lblFilename.Location = new System.Drawing.Point(8, 144);
			this.lblFilename.Name = "lblFilename";
			this.lblFilename.Size = new System.Drawing.Size(152, 16);
			this.lblFilename.TabIndex = 8;
			this.lblFilename.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// nStartIndex
			// 
			this.nStartIndex.Location = new System.Drawing.Point(88, 96);
			this.nStartIndex.Maximum = new System.Decimal(new int[] {
																		10000,
																		0,
																		0,
																		0});
			this.nStartIndex.Name = "nStartIndex";
			this.nStartIndex.Size = new System.Drawing.Size(48, 20);
			this.nStartIndex.TabIndex = 14;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(16, 161);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(40, 16);
			this.label4.TabIndex = 15;
			this.label4.Text = "Save:";
			// 
			// txtSaveDir
			// 
			this.txtSaveDir.BackColor = System.Drawing.SystemColors.Control;
			this.txtSaveDir.Location = new System.Drawing.Point(56, 160);
			this.txtSaveDir.Name = "txtSaveDir";
			this.txtSaveDir.ReadOnly = true;
			this.txtSaveDir.Size = new System.Drawing.Size(136, 20);
			this.txtSaveDir.TabIndex = 16;
			this.txtSaveDir.Text = "";
			// 
			// btnSelectDir
			// 
			this.btnSelectDir.Location = new System.Drawing.Point(200, 160);
			this.btnSelectDir.Name = "btnSelectDir";
			this.btnSelectDir.Size = new System.Drawing.Size(24, 23);
			this.btnSelectDir.TabIndex = 17;
			this.btnSelectDir.Text = "...";
			this.btnSelectDir.Click += new System.EventHandler(this.btnSelectDir_Click);
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(432, 260);
			this.Controls.Add(this.gbPreview);
			this.Controls.Add(this.gbSettings);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.cmdStart);
			this.Controls.Add(this.statusBar);
			this.Menu = this.mainMenu;
			this.Name = "MainForm";
			this.Text = "Deviant Reader";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.gbSettings.ResumeLayout(false);
			this.gbPreview.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.nOfDl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nStartIndex)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Der Haupteinstiegspunkt für die Anwendung.
		/// </summary>
		static void Main() 
		{
			Application.EnableVisualStyles();
			Application.Run(new MainForm());
		}

		private void cmdStart_Click(object sender, System.EventArgs e)
		{
			cancelDownload = false;
			// Disabled here already, so that a second click can't start a second worker.
			cmdStart.Enabled = false;
			// The worker keeps page reads and downloads off the form's thread so the window stays
			// responsive.
			t = new Thread(new ThreadStart(startReading));
			t.Start();
		}

		private void startReading()
		{
			startReading(0);
		}
		/// <summary>
		/// i is added to the start index; decalage counts every slot handled so far, skipped ones
		/// included, and shifts the offset of the next page.
		/// </summary>
		private void startReading(int i)
		{
			int decalage = i;
			bool bNextPage;
			do
			{
				bNextPage = false;
				try
				{		
					// Read again each pass, so the page offset is the start index plus the slots
					// done: start 0 after six slots gives offset 6.
					int nStart = (int)(decimal)this.readControl(nStartIndex);
					int nDL = (int)(decimal)this.readControl(nOfDl);
				
					nStart += decalage;

					// Both combos start with nothing selected; without a choice a message is shown
					// and the loop ends, as bNextPage stays false.
					if(this.readControl(cmbResolution) != null && this.readControl(cmbSection) != null)
					{
						this.setControl(cmdStart, false);
						this.setControl(btnCancel, true);
						// Pages are always requested six entries long; nOfDl only bounds the
						// total.
						ic = new DeviantArtCollection((Section)this.readControl(cmbSection), (Resolution)this.readControl(cmbResolution), JumpLength.Jump6, nStart);
						ic.StatusChanged += new DeviantReader.StatusChanged(this.StatusChanged);
						ic.StartReading();
						for(int e=0;e<ic.FileNames.Length;e++)
						{
							// An empty slot gives a null savefile, so the entry is skipped but
							// still counted.
							string savefile = ic.FileNames[e] != null ? Path.Combine((string)this.readControl(txtSaveDir), ic.FileNames[e]) : null;
							string url = ic.DownloadPaths[e];
							// Set by Cancel or by reaching the count on the previous entry; the
							// run ends here before the next download.
							if(this.cancelDownload == true)
							{
								this.setControl(cmdStart, true);
								this.setControl(btnCancel, false);
								return;
							}
							//Datei herunterladen
							if(savefile != null && File.Exists(savefile) == false)
							{
								// Only files not yet in the folder are previewed and fetched; the
								// preview may be null if its thumbnail failed.
								this.setControl(this.pictureBox, ic.ThumbNails[ic.FileNames[e]]);
								this.setControl(this.lblFilename, savefile);
							
								try
								{
									// On a WebException the same path is retried on the second
									// host; if that also fails an error box is shown and the run
									// goes on with the next entry.
									dClass.DownloadFile("http://images2.deviantart.com" + url, savefile);		
								}
								catch(WebException)
								{
									try
									{
										dClass.DownloadFile("http://images.deviantart.com" + url, savefile);
									}
									catch(WebException)
									{
										MessageBox.Show("Error by downloading!");
									}
								}
							}
							decalage += 1;
							// Example with start 0 and count 10: page one handles six slots, page
							// two starts at offset 6, its fourth slot makes decalage 10 and sets
							// the flag, and the fifth slot returns.
							if(decalage >= nDL && cbxUnlimited.Checked == false) cancelDownload = true;
							// Ends quietly once the form is gone, since setControl would then do
							// nothing.
							if (this.IsDisposed == true) return;
						}
						// Each further page is read by the next pass of the loop, on this thread.
						if(decalage < nDL && cbxUnlimited.Checked == false) bNextPage = true;
						else if(cbxUnlimited.Checked == true) bNextPage = true;
					}
					else MessageBox.Show("You have to select a Resolution and a Genre!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);			
				}
				catch(System.FormatException)
				{
					MessageBox.Show("The Startindex have to be a number!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);			
				}
				catch(Exception e)
				{
					// Any other failure, such as a failed page read, is shown and ends the run,
					// since bNextPage is still false.
					MessageBox.Show("Fehler: " + e.Message);
				}
			}
			while(bNextPage == true);
			// This reset runs after the last page and also after an error was reported.
			this.setControl(cmdStart, true);
			this.setControl(btnCancel, false);
		}

		private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			this.Dispose(true);
		}

		private void MainForm_Load(object sender, System.EventArgs e)
		{
			// The combos hold the enum values themselves, so SelectedItem casts straight back to
			// Resolution and Section.
			this.cmbResolution.Items.AddRange(new object[] {Resolution.Res1024x768,Resolution.Res1152x864,Resolution.Res1280x1024,Resolution.Res1280x960,Resolution.Res1600x1200,Resolution.Res640x480,Resolution.Res800x600,Resolution.ResAll});
			this.cmbSection.Items.AddRange(new object[] {Section.Abstract,Section.Anime});
		}

		private void menuExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// The worker sees the flag at its next entry; the stops end the page read and any file
			// download already running.
			cancelDownload = true;
			if(ic != null)  ic.StopReading();
			dClass.StopDownload();
			this.statusBar.Text = "Ready...";
		}

		private void btnSelectDir_Click(object sender, System.EventArgs e)
		{
			this.folderBrowser.SelectedPath = this.txtSaveDir.Text;
			if(this.folderBrowser.ShowDialog() == DialogResult.OK)
			{
				this.txtSaveDir.Text = this.folderBrowser.SelectedPath;
			}
		}
		private void menuInfo_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show("DeviantReader Copyright © by Jane Doe\n\nVersion: " + Application.ProductVersion, "Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private void cbxUnlimited_CheckedChanged(object sender, System.EventArgs e)
		{
			// The worker ignores the count while unlimited is checked, so its box is disabled.
			if(this.cbxUnlimited.Checked == true) this.nOfDl.Enabled = false;
			else this.nOfDl.Enabled = true;
		}
	
		private void downloadSizeChanged(int size, long completeDownloadSize)
		{
			string strCompleteDownload;
			// Steps of 1000: 999 shows "999 Byte", 1500 shows "1.5 KByte", 2500000 shows "2.5
			// MByte".
			double dblCompleteDownloadKByte = ((double)completeDownloadSize / 1000);
			if(dblCompleteDownloadKByte >= 1)
			{
				double dblCompleteDownloadMByte = dblCompleteDownloadKByte / 1000;
				if(dblCompleteDownloadMByte >= 1)
				{
					strCompleteDownload = Math.Round(dblCompleteDownloadMByte,1) + " MByte";
				}
				else
				{
					strCompleteDownload = Math.Round(dblCompleteDownloadKByte,1) + " KByte";
				}
			}
			else
			{
				strCompleteDownload = completeDownloadSize + " Byte";
			}
			this.setControl(this.statusBar, "Downloading file... " + strCompleteDownload);
		}

		private void dClass_evtDownloadComplete()
		{
			this.setControl(this.statusBar, "Ready...");
		}

		private void dClass_evtDownloadCanceled()
		{
			this.statusBar.Text = "Download canceled";
		}
	}
}
