/*
 * Reads Ogg Vorbis comment tags for iTunes library tracks and copies them into the tracks' own
 * fields through the iTunes COM interface. Form1_Load restores window position and options from an
 * ini file and starts iTunes, and Form1_FormClosing writes them back. The run button starts DoWork
 * on a worker thread, which walks the library, updates the fields chosen in the check boxes and
 * writes errors to a log. The worker reaches the window only through Invoke calls to ResetCount,
 * Step and End. The starting and terminate flags tie the stop button to the worker loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime;
using System.Threading;
using iTunesLib;

namespace OggReaderForiTunes
{
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button button1;
		private OggReaderForiTunes.Properties.Settings settings = new OggReaderForiTunes.Properties.Settings();
		private System.Windows.Forms.OpenFileDialog openFileDialog1;

		/// <summary>
		/// Signatures for ResetCount, Step and End, so the worker thread can run them on the UI
		/// thread through Invoke.
		/// </summary>
		private delegate void countDelegate(int count);
		private delegate void stepDelegate(string path);
		private delegate void endDelegate();
		private System.ComponentModel.Container components;
		private iTunesLib.IiTunes iTunesApp; //iTunesアプリケーションを表します。
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private iTunesLib.IITLibraryPlaylist LibPlaylist;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox checkBoxArtist;
		private System.Windows.Forms.CheckBox checkBoxTitle;
		private System.Windows.Forms.CheckBox checkBoxGenre;
		private System.Windows.Forms.CheckBox checkBoxTrackNo;
		private System.Windows.Forms.CheckBox checkBoxAlbum;
		private System.Windows.Forms.CheckBox checkBoxYear;
		private System.Windows.Forms.CheckBox checkBoxComment;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.CheckBox checkBoxOverride;
		private System.Windows.Forms.CheckBox checkBoxMyRate;
		private System.Windows.Forms.Label labelMyRate;
		/// <summary>
		/// Star count for the hidden rating label, changed only by dragging over it.
		/// </summary>
		private int rate = 3;
		private System.Windows.Forms.CheckBox checkBoxDel;
		/// <summary>
		/// True from ResetCount until End, and makes the run button act as a stop button.
		/// </summary>
		private bool starting = false;
		/// <summary>
		/// Read by the worker before each track and each deletion, so a stop takes effect between
		/// tracks.
		/// </summary>
		private bool terminate = false;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.TextBox textBox2;
		private System.Windows.Forms.CheckBox checkBoxPlay;
		private Thread workThread;
		/// <summary>
		/// True while the mouse button is held on the rating label, so only a drag changes the
		/// rate.
		/// </summary>
		private bool down = false;

		public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.button1 = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.button2 = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelMyRate = new System.Windows.Forms.Label();
            this.checkBoxMyRate = new System.Windows.Forms.CheckBox();
            this.checkBoxYear = new System.Windows.Forms.CheckBox();
            this.checkBoxComment = new System.Windows.Forms.CheckBox();
            this.checkBoxGenre = new System.Windows.Forms.CheckBox();
            this.checkBoxTrackNo = new System.Windows.Forms.CheckBox();
            this.checkBoxAlbum = new System.Windows.Forms.CheckBox();
            this.checkBoxArtist = new System.Windows.Forms.CheckBox();
            this.checkBoxTitle = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.checkBoxDel = new System.Windows.Forms.CheckBox();
            this.checkBoxOverride = new System.Windows.Forms.CheckBox();
            this.button3 = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.checkBoxPlay = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.button1.Location = new System.Drawing.Point(142, 278);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(80, 24);
            this.button1.TabIndex = 0;
            this.button1.Text = "実行する";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.progressBar1.Location = new System.Drawing.Point(12, 66);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(425, 20);
            this.progressBar1.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(392, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "iTunesのライブラリ上のOgg Vorbisファイルのタグ情報を更新します。";
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.label2.Location = new System.Drawing.Point(19, 33);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(409, 30);
            this.label2.TabIndex = 3;
            // 
            // button2
            // 
            this.button2.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.button2.Location = new System.Drawing.Point(228, 278);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(80, 24);
            this.button2.TabIndex = 4;
            this.button2.Text = "終了";
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.labelMyRate);
            this.groupBox1.Controls.Add(this.checkBoxMyRate);
            this.groupBox1.Controls.Add(this.checkBoxYear);
            this.groupBox1.Controls.Add(this.checkBoxComment);
            this.groupBox1.Controls.Add(this.checkBoxGenre);
            this.groupBox1.Controls.Add(this.checkBoxTrackNo);
            this.groupBox1.Controls.Add(this.checkBoxAlbum);
            this.groupBox1.Controls.Add(this.checkBoxArtist);
            this.groupBox1.Controls.Add(this.checkBoxTitle);
            this.groupBox1.Location = new System.Drawing.Point(12, 100);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(210, 160);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "追加項目";
            // 
            // labelMyRate
            // 
            this.labelMyRate.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelMyRate.Location = new System.Drawing.Point(113, 116);
            this.labelMyRate.Name = "labelMyRate";
            this.labelMyRate.Size = new System.Drawing.Size(71, 13);
            this.labelMyRate.TabIndex = 7;
            this.labelMyRate.Text = "★★★";
            this.labelMyRate.Visible = false;
            this.labelMyRate.MouseDown += new System.Windows.Forms.MouseEventHandler(this.label3_MouseDown);
            this.labelMyRate.MouseMove += new System.Windows.Forms.MouseEventHandler(this.label3_MouseMove);
            this.labelMyRate.MouseUp += new System.Windows.Forms.MouseEventHandler(this.label3_MouseUp);
            // 
            // checkBoxMyRate
            // 
            this.checkBoxMyRate.AutoSize = true;
            this.checkBoxMyRate.Location = new System.Drawing.Point(113, 97);
            this.checkBoxMyRate.Name = "checkBoxMyRate";
            this.checkBoxMyRate.Size = new System.Drawing.Size(69, 16);
            this.checkBoxMyRate.TabIndex = 1;
            this.checkBoxMyRate.Text = "マイレート";
            this.checkBoxMyRate.UseVisualStyleBackColor = true;
            this.checkBoxMyRate.Visible = false;
            // 
            // checkBoxYear
            // 
            this.checkBoxYear.AutoSize = true;
            this.checkBoxYear.Checked = true;
            this.checkBoxYear.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxYear.Location = new System.Drawing.Point(113, 53);
            this.checkBoxYear.Name = "checkBoxYear";
            this.checkBoxYear.Size = new System.Drawing.Size(48, 16);
            this.checkBoxYear.TabIndex = 6;
            this.checkBoxYear.Text = "年号";
            this.checkBoxYear.UseVisualStyleBackColor = true;
            // 
            // checkBoxComment
            // 
            this.checkBoxComment.AutoSize = true;
            this.checkBoxComment.Checked = true;
            this.checkBoxComment.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxComment.Location = new System.Drawing.Point(113, 75);
            this.checkBoxComment.Name = "checkBoxComment";
            this.checkBoxComment.Size = new System.Drawing.Size(57, 16);
            this.checkBoxComment.TabIndex = 5;
            this.checkBoxComment.Text = "コメント";
            this.checkBoxComment.UseVisualStyleBackColor = true;
            // 
            // checkBoxGenre
            // 
            this.checkBoxGenre.AutoSize = true;
            this.checkBoxGenre.Checked = true;
            this.checkBoxGenre.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxGenre.Location = new System.Drawing.Point(24, 97);
            this.checkBoxGenre.Name = "checkBoxGenre";
            this.checkBoxGenre.Size = new System.Drawing.Size(61, 16);
            this.checkBoxGenre.TabIndex = 4;
            this.checkBoxGenre.Text = "ジャンル";
            this.checkBoxGenre.UseVisualStyleBackColor = true;
            // 
            // checkBoxTrackNo
            // 
            this.checkBoxTrackNo.AutoSize = true;
            this.checkBoxTrackNo.Checked = true;
            this.checkBoxTrackNo.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxTrackNo.Location = new System.Drawing.Point(113, 31);
            this.checkBoxTrackNo.Name = "checkBoxTrackNo";
            this.checkBoxTrackNo.Size = new System.Drawing.Size(71, 16);
            this.checkBoxTrackNo.TabIndex = 3;
            this.checkBoxTrackNo.Text = "トラックNo.";
            this.checkBoxTrackNo.UseVisualStyleBackColor = true;
            // 
            // checkBoxAlbum
            // 
            this.checkBoxAlbum.AutoSize = true;
            this.checkBoxAlbum.Checked = true;
            this.checkBoxAlbum.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAlbum.Location = new System.Drawing.Point(24, 75);
            this.checkBoxAlbum.Name = "checkBoxAlbum";
            this.checkBoxAlbum.Size = new System.Drawing.Size(75, 16);
            this.checkBoxAlbum.TabIndex = 2;
            this.checkBoxAlbum.Text = "アルバム名";
            this.checkBoxAlbum.UseVisualStyleBackColor = true;
            // 
            // checkBoxArtist
            // 
            this.checkBoxArtist.AutoSize = true;
            this.checkBoxArtist.Checked = true;
            this.checkBoxArtist.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxArtist.Location = new System.Drawing.Point(23, 53);
            this.checkBoxArtist.Name = "checkBoxArtist";
            this.checkBoxArtist.Size = new System.Drawing.Size(76, 16);
            this.checkBoxArtist.TabIndex = 1;
            this.checkBoxArtist.Text = "アーティスト";
            this.checkBoxArtist.UseVisualStyleBackColor = true;
            // 
            // checkBoxTitle
            // 
            this.checkBoxTitle.AutoSize = true;
            this.checkBoxTitle.Checked = true;
            this.checkBoxTitle.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxTitle.Location = new System.Drawing.Point(23, 31);
            this.checkBoxTitle.Name = "checkBoxTitle";
            this.checkBoxTitle.Size = new System.Drawing.Size(59, 16);
            this.checkBoxTitle.TabIndex = 0;
            this.checkBoxTitle.Text = "タイトル";
            this.checkBoxTitle.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.checkBoxPlay);
            this.groupBox2.Controls.Add(this.checkBoxDel);
            this.groupBox2.Controls.Add(this.checkBoxOverride);
            this.groupBox2.Location = new System.Drawing.Point(228, 100);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(209, 160);
            this.groupBox2.TabIndex = 6;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "動作オプション";
            // 
            // checkBoxDel
            // 
            this.checkBoxDel.AutoSize = true;
            this.checkBoxDel.Location = new System.Drawing.Point(18, 53);
            this.checkBoxDel.Name = "checkBoxDel";
            this.checkBoxDel.Size = new System.Drawing.Size(181, 16);
            this.checkBoxDel.TabIndex = 1;
            this.checkBoxDel.Text = "存在しない曲をライブラリから削除";
            this.checkBoxDel.UseVisualStyleBackColor = true;
            // 
            // checkBoxOverride
            // 
            this.checkBoxOverride.AutoSize = true;
            this.checkBoxOverride.Checked = true;
            this.checkBoxOverride.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxOverride.Location = new System.Drawing.Point(18, 31);
            this.checkBoxOverride.Name = "checkBoxOverride";
            this.checkBoxOverride.Size = new System.Drawing.Size(109, 16);
            this.checkBoxOverride.TabIndex = 0;
            this.checkBoxOverride.Text = "情報を上書きする";
            this.checkBoxOverride.UseVisualStyleBackColor = true;
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(362, 320);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(75, 53);
            this.button3.TabIndex = 7;
            this.button3.Text = "Go";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(12, 320);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(343, 19);
            this.textBox1.TabIndex = 8;
            // 
            // textBox2
            // 
            this.textBox2.Location = new System.Drawing.Point(12, 345);
            this.textBox2.Multiline = true;
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new System.Drawing.Size(343, 83);
            this.textBox2.TabIndex = 9;
            // 
            // checkBoxPlay
            // 
            this.checkBoxPlay.AutoSize = true;
            this.checkBoxPlay.Location = new System.Drawing.Point(18, 75);
            this.checkBoxPlay.Name = "checkBoxPlay";
            this.checkBoxPlay.Size = new System.Drawing.Size(112, 16);
            this.checkBoxPlay.TabIndex = 2;
            this.checkBoxPlay.Text = "更新中も再生する";
            this.checkBoxPlay.UseVisualStyleBackColor = true;
            // 
            // Form1
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.ClientSize = new System.Drawing.Size(453, 314);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.button1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.Text = " Ogg Vorbis Tag Reader for iTunes";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			// Main is marked STAThread, so the form and the iTunes COM object it creates run in a
			// single-threaded apartment.
			Application.Run(new Form1());
		}

		private void Form1_Load(object sender, System.EventArgs e)
		{
			//init window position & options
			IniFile ini = new IniFile("OggTagReaderforiTunes.ini");
			ini.Section = "Application";
			int left = ini.ReadInteger("Left");
			// A stored value of 0, which includes a missing key, centres the form: a 1280 wide
			// work area and a 460 wide form give Left 410.
			if (left==0) {
				this.Left=(Desktop.WorkAreaWidth-this.Width)/2;
			} else {
				this.Left=left;
			}
			int top = ini.ReadInteger("Top");
			if(top==0) {
				this.Top=(Desktop.WorkAreaHeight-this.Height)/2;
			} else {
				this.Top=top;
			}
			
			ini.Section="UpdateOption";
			this.checkBoxAlbum.Checked=ini.ReadBool("Album",true);
			this.checkBoxArtist.Checked=ini.ReadBool("Artist",true);
			this.checkBoxTitle.Checked=ini.ReadBool("Title",true);
			this.checkBoxYear.Checked=ini.ReadBool("Year",true);
			this.checkBoxTrackNo.Checked=ini.ReadBool("TrackNumber",true);
			this.checkBoxComment.Checked=ini.ReadBool("Comment",true);
			this.checkBoxGenre.Checked=ini.ReadBool("Genre",true);
			ini.Section="Option";
			this.checkBoxOverride.Checked=ini.ReadBool("Override",true);
			this.checkBoxDel.Checked=ini.ReadBool("DeleteNotExists",false);
			this.checkBoxPlay.Checked=ini.ReadBool("PlayOnUpdating",false);
			
			
			// Starts or attaches to iTunes once, and every later call on the form uses this
			// object.
			iTunesApp =new iTunesAppClass();


		}
		//delete & refresh button
		private void button1_Click(object sender, System.EventArgs e)
		{
			// A second click while running interrupts the worker, sets the flag its loops check,
			// waits for it, then restores the window itself, since the worker skips End once
			// terminate is set.
			if(starting) {
				workThread.Interrupt();
				terminate=true;
				workThread.Join();
				End();
				label2.Text="中止しました";
				return;
			}
			// Playback is paused for the run unless the play option is on, and End resumes it
			// under the same check.
			if( !checkBoxPlay.Checked) {
				iTunesApp.Pause();
			}
			terminate=false;
			workThread=new Thread(new ThreadStart(DoWork));
			workThread.Start();
		}
		/// <summary>
		/// Runs on the UI thread at the start of a run, locking the option groups and sizing the
		/// bar to one step per track.
		/// </summary>
		private void ResetCount(int count) {
			starting=true;
			button1.Text="中止";
			groupBox1.Enabled=false;
			groupBox2.Enabled=false;
			progressBar1.Step=1;
			progressBar1.Maximum=count;
			progressBar1.Value=0;
		}
		private void Step(string path) {
			progressBar1.PerformStep();
			progressBar1.Update();
			label2.Text=path;
			label2.Update();
		}
		private void End() {
			button1.Text="実行する";
			label2.Text="完了しました";
			groupBox1.Enabled=true;
			groupBox2.Enabled=true;
			starting=false;
			if(!checkBoxPlay.Checked) {
				iTunesApp.Resume();
			}
		}
		private void DoWork() {
			try {
				ArrayList Deleted = new ArrayList();
				List<string> errorList = new List<string>();
				LibPlaylist=iTunesApp.LibraryPlaylist;
				countDelegate dlg = new countDelegate(ResetCount);
				// The track count is read once here for the bar maximum, while the loop rereads it
				// on every pass.
				this.Invoke(dlg,new object[] {LibPlaylist.Tracks.Count});
				// Tracks are indexed from 1 to Count inclusive.
				for(int i=1;i<=LibPlaylist.Tracks.Count;i++) {
					if(terminate) {
						break;
					}
					IITTrack track = LibPlaylist.Tracks[i];
					// A track that is no file or CD track, such as a URL entry, gets an empty path,
					// which is neither read nor deleted below.
					string path=track is IITFileOrCDTrack ? (track as IITFileOrCDTrack).Location : "";
					stepDelegate sdlg = new stepDelegate(Step);
					this.Invoke(sdlg,new object[] {path});
					bool ovr=checkBoxOverride.Checked;
					// A null location marks the track for deletion, which happens only after the
					// loop so removing tracks cannot shift later indices mid-walk.
					if(path!=null) {
						// The lowered path makes the check case-blind, so "A.OGG" is read while
						// "a.zip.ogg" is not.
						if(!path.ToLower().EndsWith(".zip.ogg")
							&& path.ToLower().EndsWith(".ogg")
							&& File.Exists(path)
							) {
							OggReaderForiTunes.Properties.OggReader tag;
							try {
								tag = new OggReaderForiTunes.Properties.OggReader(path);
								if(checkBoxTrackNo.Checked) {
									// Track numbers are touched only when the number or the total
									// is still 0.
									if(track.TrackNumber==0||track.TrackCount==0) {
										if(tag.TrackNumber!="" ) {
											// "3/12" splits into two parts and sets number 3 of
											// 12, "3" sets only the number, and "1/2/3" is logged
											// as an unknown format.
											string[] st=tag.TrackNumber.Split('/');
											try {
												if(track.TrackNumber == 0 || ((track.TrackNumber != 0) && ovr!=false)) {
													if(st.Length==1) {
														track.TrackNumber=Convert.ToInt32(tag.TrackNumber);
													} else if(st.Length==2) {
														track.TrackNumber=Convert.ToInt32(st[0]);
														track.TrackCount=Convert.ToInt32(st[1]);
													} else {
														AddErrorMessage(errorList,"トラック番号の記述形式は未知の形式です",path);
													}
												}
											} catch(FormatException) {
												AddErrorMessage(errorList,"トラック番号を変換できません",path);
											}	
										}
									}
								}
								// Each text field is written when its box is checked and the tag
								// is not empty, and then only if the field is null or override is
								// on, so an empty tag never clears a field.
								if(checkBoxTitle.Checked && tag.Title != "") {
									if(track.Name == null || (track.Name != null && ovr!=false)) {
										track.Name = tag.Title;
									}
								}
								if(checkBoxArtist.Checked && tag.Artist!="") {
									if(track.Artist==null || (track.Artist!=null && ovr!=false)) {
										track.Artist=tag.Artist;
									}
								}
								if(checkBoxAlbum.Checked && tag.Album!="") {
									if(track.Album==null || (track.Album!=null && ovr!=false)) {
										track.Album=tag.Album;
									}
								}
								if(checkBoxComment.Checked && tag.Comment != "") {
									if(track.Comment == null || (track.Comment != null && ovr!=false)) {
										track.Comment = tag.Comment;
									}
								}
								if(checkBoxGenre.Checked && tag.Genre !="") {
									if(track.Genre == null || (track.Genre != null && ovr!=false)) {
										track.Genre=tag.Genre;
									}
								}
								if(checkBoxYear.Checked && tag.Date != "") {
									try {
										if(track.Year == 0 || (track.Year != 0 && ovr!=false)) {
											// Only the first four characters count: "2004-05-01"
											// gives 2004, while a date under four characters
											// throws ArgumentOutOfRangeException and is logged
											// like a non-numeric one.
											track.Year=Convert.ToInt16(tag.Date.Substring(0,4));
										}
									} catch(FormatException) {
										AddErrorMessage(errorList,"DateをYearに変換できません",path);
									} catch(ArgumentOutOfRangeException) {
										AddErrorMessage(errorList,"DateをYearに変換できません",path);
									}
								}
							} catch(Exception) {
								AddErrorMessage(errorList,"OggVorbisファイルとして開けませんでした",path);
							}
						}
					} else {
						Deleted.Add(track);
					}
				}
				if(checkBoxDel.Checked) {
					foreach(IITTrack track in Deleted) {
						if(terminate) {
							break;
						}
						track.Delete();
					}
				}
				// On a stop the button handler calls End, so the worker calls it only after a full
				// run.
				if(!terminate) {
					this.Invoke(new endDelegate(End));
				}
				// log.txt in the current directory is recreated on every run that reaches this
				// point, in code page 932 (Shift_JIS), and is left empty when no errors were
				// noted.
				using(FileStream fs=new FileStream("log.txt",FileMode.Create)) {
					using(StreamWriter sw=new StreamWriter(fs,Encoding.GetEncoding(932))) {
						foreach(string message in errorList) {
							sw.WriteLine(message);
						}
						sw.Close();
						fs.Close();
					}
				}
			} catch(ThreadInterruptedException) {
			}
		}
		/// <summary>
		/// Entries read as the message followed by the path in parentheses.
		/// </summary>
		private void AddErrorMessage(List<string> errorList, string message, string filename) {
			errorList.Add(message+"("+filename+")");
		}
		private void ShowMessageBox(string title, string message, string filename) {
		}
		//終了ボタン
		private void button2_Click(object sender, System.EventArgs e)
		{
			// Exit closes the form, which raises FormClosing, so settings are still saved.
			Application.Exit();	
		}

		private void label3_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			down=true;
		}

		private void label3_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			down=false;
		}

		private void label3_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(down && 0<e.Y && e.Y<labelMyRate.Width && 0<e.X && e.Y<labelMyRate.Height) {
			int width=labelMyRate.Width/5;
				for(int i=0;i<5;i++) {
					if(i*width <e.X && e.X<(i+1)*width) break;
					rate=i+1;
				}
				// The label shows rate plus one stars, so rate 3 shows four.
				labelMyRate.Text=new string('★',rate+1);
			}
		}

		private void Form1_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// A run still going is stopped as the 中止 button stops it, so the worker touches no
			// closed window and playback resumes.
			if(starting) {
				button1_Click(sender,e);
			}
			//save window position & options
			IniFile ini=new IniFile("OggTagReaderforiTunes.ini");
			ini.Section="Application";
			// A minimized window stands off the screen, so its restored place is kept.
			Rectangle bounds=this.WindowState==FormWindowState.Minimized ? this.RestoreBounds : this.Bounds;
			// A window saved at exactly 0 is centred again on the next start, as Form1_Load treats
			// 0 as unset.
			ini.WriteInteger("Left",bounds.Left);
			ini.WriteInteger("Top",bounds.Top);
			ini.Section="UpdateOption";
			ini.WriteBool("Album",checkBoxAlbum.Checked);
			ini.WriteBool("Artist",checkBoxArtist.Checked);
			ini.WriteBool("Title",checkBoxTitle.Checked);
			ini.WriteBool("Year",checkBoxYear.Checked);
			ini.WriteBool("TrackNumber",checkBoxTrackNo.Checked);
			ini.WriteBool("Comment",checkBoxComment.Checked);
			ini.WriteBool("Genre",checkBoxGenre.Checked);
			ini.Section="Option";
			ini.WriteBool("Override",checkBoxOverride.Checked);
			ini.WriteBool("DeleteNotExists",checkBoxDel.Checked);
			ini.WriteBool("PlayOnUpdating",checkBoxPlay.Checked);

		}

		private void button3_Click(object sender, System.EventArgs e)
		{
			// Reads the file named in textBox1 directly, outside any run, and appends one
			// "artist／title" line to textBox2.
			OggReaderForiTunes.Properties.OggReader tag=new OggReaderForiTunes.Properties.OggReader(textBox1.Text);
			textBox2.AppendText(tag.Artist);
			textBox2.AppendText("／"+tag.Title+"\r\n");
		}
	}
}
