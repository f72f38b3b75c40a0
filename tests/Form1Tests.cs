/*
 * Drives Form1 through its named controls against an iTunesLibrary.txt written into the temporary
 * folder before the form opens. Printed catches the Pause and Resume lines that iTunesAppClass
 * prints, WaitFor pumps messages during a run, and Library reads the file back for the asserts.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace OggReaderForiTunes.Tests {
	/// <summary>
	/// Drives Form1 as a user would, with the iTunes stand-in's library file in the current folder.
	/// </summary>
	public class Form1Tests : TempFolder {
		/// <summary>
		/// Searches nested controls too; an unknown name throws on [0] and a control of another
		/// type throws on the cast.
		/// </summary>
		private static T Find<T>(Form form, string name) where T : Control {
			return (T)form.Controls.Find(name, true)[0];
		}

		private static Form1 Open() {
			Form1 form = new Form1();
			form.Show();
			Application.DoEvents();
			return form;
		}

		/// <summary>
		/// Pumps messages instead of sleeping so the form keeps updating; after 60 seconds the
		/// final assert fails the test rather than letting it go on.
		/// </summary>
		private static void WaitFor(Func<bool> done) {
			Stopwatch watch = Stopwatch.StartNew();
			while(!done() && watch.Elapsed.TotalSeconds < 60) {
				Application.DoEvents();
			}
			Assert.True(done());
		}

		/// <summary>
		/// Returns what the stand-in printed while the action ran.
		/// </summary>
		private static string Printed(Action action) {
			TextWriter console = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetOut(output);
			try {
				action();
			} finally {
				// Restored in finally so a failing action leaves no later test writing into this
				// writer.
				Console.SetOut(console);
			}
			return output.ToString();
		}

		/// <summary>
		/// Clicks 実行する and waits for the run to end; returns what the stand-in printed.
		/// </summary>
		private static string Run(Form1 form) {
			return Printed(() => {
				Find<Button>(form, "button1").PerformClick();
				WaitFor(() => Find<Label>(form, "label2").Text == "完了しました");
				// The worker writes log.txt after the end shows.
				((Thread)typeof(Form1).GetField("workThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).Join();
			});
		}

		/// <summary>
		/// The stand-in's library file, its lines without their empty last fields.
		/// </summary>
		private static string[] Library() {
			return Array.ConvertAll(File.ReadAllLines("iTunesLibrary.txt"), line => line.TrimEnd('\t'));
		}

		[Fact]
		public void StartsCentredAndRemembersPositionAndOptions() {
			Form1 form = Open();
			// Expected on a first start in an empty folder: centred in the work area, with integer
			// division.
			Assert.Equal((Desktop.WorkAreaWidth - form.Width) / 2, form.Left);
			Assert.Equal((Desktop.WorkAreaHeight - form.Height) / 2, form.Top);
			Assert.True(Find<CheckBox>(form, "checkBoxTitle").Checked);
			Assert.False(Find<CheckBox>(form, "checkBoxDel").Checked);
			form.Left = 123;
			form.Top = 45;
			Find<CheckBox>(form, "checkBoxTitle").Checked = false;
			Find<CheckBox>(form, "checkBoxDel").Checked = true;
			form.Close();
			Assert.Contains("Title=", File.ReadAllText("OggTagReaderforiTunes.ini"));
			form = Open();
			Assert.Equal(123, form.Left);
			Assert.Equal(45, form.Top);
			Assert.False(Find<CheckBox>(form, "checkBoxTitle").Checked);
			Assert.True(Find<CheckBox>(form, "checkBoxDel").Checked);
			Assert.True(Find<CheckBox>(form, "checkBoxGenre").Checked);
			form.Close();
		}

		[Fact]
		public void UpdatesTracksDeletesMissingOnesAndLogsProblems() {
			string tagged = Copy("tagged.ogg");
			string zip = Path.Combine(Folder, "keep.zip.ogg");
			File.Copy(tagged, zip);
			string form = Copy("form.ogg");
			File.WriteAllText("text.ogg", "not an Ogg file");
			// Six tracks: tagged with Name Old and TrackNumber 1, an empty Location, a URL track,
			// a copy of tagged, form.ogg and a text file.
			File.WriteAllLines("iTunesLibrary.txt", new string[] {
				tagged + "\tOld\t\t\t\t\t\t1", "\tGone", "http://radio/stream\tRadio", zip, form, Path.Combine(Folder, "text.ogg") });
			Form1 window = Open();
			Find<CheckBox>(window, "checkBoxDel").Checked = true;
			Assert.Equal("Pause" + Environment.NewLine + "Resume" + Environment.NewLine, Run(window));
			window.Close();
			string[] library = Library();
			// The empty-Location track is gone with checkBoxDel checked; the other five remain,
			// and the URL track and keep.zip.ogg are written back unchanged.
			Assert.Equal(5, library.Length);
			// From the comments: Year 2004 out of Date 2004-05-01, TrackNumber 3 and TrackCount 12
			// out of 3/12; Old is overwritten by the title.
			Assert.Equal(tagged + "\tTitle テスト\tArtist A\tAlbum B\tRock\tHello\t2004\t3\t12", library[0]);
			Assert.Equal("http://radio/stream\tRadio", library[1]);
			Assert.Equal(zip, library[2]);
			Assert.Equal(new string[] {
				"トラック番号の記述形式は未知の形式です(" + form + ")",
				"OggVorbisファイルとして開けませんでした(" + Path.Combine(Folder, "text.ogg") + ")" },
				File.ReadAllLines("log.txt", Encoding.GetEncoding(932)));
		}

		[Fact]
		public void KeepsValuesWithoutOverwriteAndLogsNumbersThatDoNotConvert() {
			string tagged = Copy("tagged.ogg");
			string number = Copy("number.ogg");
			File.WriteAllLines("iTunesLibrary.txt", new string[] { tagged + "\tOld\t\t\t\t\t1999", "\tGone", number });
			Form1 window = Open();
			// With checkBoxOverride off, Name Old and Year 1999 stay and only the empty fields are
			// filled; with checkBoxPlay checked the run prints nothing.
			Find<CheckBox>(window, "checkBoxOverride").Checked = false;
			Find<CheckBox>(window, "checkBoxPlay").Checked = true;
			Assert.Equal("", Run(window));
			window.Close();
			Assert.Equal(new string[] {
				tagged + "\tOld\tArtist A\tAlbum B\tRock\tHello\t1999\t3\t12",
				"\tGone",
				number + "\tNumber title" }, Library());
			Assert.Equal(new string[] { "トラック番号を変換できません(" + number + ")", "DateをYearに変換できません(" + number + ")" },
				File.ReadAllLines("log.txt", Encoding.GetEncoding(932)));
		}

		[Fact]
		public void StopsARun() {
			string tagged = Copy("tagged.ogg");
			// 2000 tracks keep the run going long enough to stop it midway.
			string[] library = new string[2000];
			for(int i = 0; i < library.Length; i++) {
				library[i] = tagged;
			}
			File.WriteAllLines("iTunesLibrary.txt", library);
			Form1 window = Open();
			Button button = Find<Button>(window, "button1");
			button.PerformClick();
			WaitFor(() => Find<ProgressBar>(window, "progressBar1").Value > 1);
			Assert.Equal("中止", button.Text);
			button.PerformClick();
			Assert.Equal("中止しました", Find<Label>(window, "label2").Text);
			Assert.Equal("実行する", button.Text);
			// Closing the window stops a run as well, and playback resumes.
			button.PerformClick();
			WaitFor(() => button.Text == "中止");
			// Printed covers only Close, so Resume is the one line expected from closing during a
			// run.
			Assert.Equal("Resume" + Environment.NewLine, Printed(window.Close));
			// The last track still holds only its path, so the run ended before reaching it.
			Assert.Equal(tagged, Library()[library.Length - 1]);
		}

		[Fact]
		public void ChecksTheTagsOfAFile() {
			Form1 window = Open();
			Find<TextBox>(window, "textBox1").Text = Copy("tagged.ogg");
			Find<Button>(window, "button3").PerformClick();
			// button3 shows Artist／Title of the file named in textBox1, followed by CRLF.
			Assert.Equal("Artist A／Title テスト\r\n", Find<TextBox>(window, "textBox2").Text);
			window.Close();
		}
	}
}
