using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OggReaderForiTunes.Tests {
	/// <summary>
	/// Runs a test in an empty temporary current folder, as the program keeps its files there.
	/// </summary>
	public class TempFolder : IDisposable {
		private string previous = Directory.GetCurrentDirectory();
		protected string Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

		public TempFolder() {
			Directory.CreateDirectory(Folder);
			Directory.SetCurrentDirectory(Folder);
		}

		/// <summary>
		/// Copies a test file into the folder and returns its full path.
		/// </summary>
		protected string Copy(string name) {
			string path = Path.Combine(Folder, name);
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name), path);
			return path;
		}

		public void Dispose() {
			Directory.SetCurrentDirectory(previous);
			Directory.Delete(Folder, true);
		}
	}
}
