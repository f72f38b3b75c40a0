// A stand-in for iTunes and its COM type library iTunesLib, which can't be had here. It holds only
// the members that the program calls. Its library is the file iTunesLibrary.txt in the current
// folder, read when iTunesAppClass is created: one track a line, tab-separated, Location, Name,
// Artist, Album, Genre, Comment, Year, TrackNumber, TrackCount. An empty text field is null (an
// empty Location is a track whose file is gone; one holding "://" is a URL track, no file or CD
// track), an empty number is 0. Each property set and each Delete writes the whole library back to
// the file. Pause and Resume print their names.
using System;
using System.Collections.Generic;
using System.IO;

namespace iTunesLib {
	public interface IiTunes {
		void Pause();
		void Resume();
		IITLibraryPlaylist LibraryPlaylist { get; }
	}

	public interface IITLibraryPlaylist {
		IITTrackCollection Tracks { get; }
	}

	/// <summary>
	/// The tracks, indexed from 1 to Count.
	/// </summary>
	public interface IITTrackCollection {
		int Count { get; }
		IITTrack this[int index] { get; }
	}

	public interface IITTrack {
		string Name { get; set; }
		string Artist { get; set; }
		string Album { get; set; }
		string Comment { get; set; }
		string Genre { get; set; }
		int Year { get; set; }
		int TrackNumber { get; set; }
		int TrackCount { get; set; }
		void Delete();
	}

	public interface IITFileOrCDTrack : IITTrack {
		string Location { get; }
	}

	public class iTunesAppClass : IiTunes, IITLibraryPlaylist, IITTrackCollection {
		private const string FileName = "iTunesLibrary.txt";
		private List<Track> tracks = new List<Track>();

		public iTunesAppClass() {
			if(File.Exists(FileName)) {
				foreach(string line in File.ReadAllLines(FileName)) {
					string[] fields = line.Split('\t');
					if(line.Length > 0) {
						tracks.Add(fields[0].Contains("://") ? new Track(this, fields) : new FileTrack(this, fields));
					}
				}
			}
		}

		public void Pause() {
			Console.WriteLine("Pause");
		}

		public void Resume() {
			Console.WriteLine("Resume");
		}

		public IITLibraryPlaylist LibraryPlaylist { get { return this; } }
		public IITTrackCollection Tracks { get { return this; } }
		public int Count { get { return tracks.Count; } }
		public IITTrack this[int index] { get { return tracks[index - 1]; } }

		internal void Delete(Track track) {
			tracks.Remove(track);
			Save();
		}

		internal void Save() {
			List<string> lines = new List<string>();
			foreach(Track track in tracks) {
				lines.Add(string.Join("\t", track.Fields));
			}
			File.WriteAllLines(FileName, lines.ToArray());
		}
	}

	internal class Track : IITTrack {
		private iTunesAppClass library;
		internal string[] Fields = new string[9];

		internal Track(iTunesAppClass library, string[] fields) {
			this.library = library;
			Array.Copy(fields, Fields, Math.Min(fields.Length, Fields.Length));
		}

		private string Text(int field) {
			return string.IsNullOrEmpty(Fields[field]) ? null : Fields[field];
		}

		private int Number(int field) {
			return string.IsNullOrEmpty(Fields[field]) ? 0 : int.Parse(Fields[field]);
		}

		private void Set(int field, object value) {
			Fields[field] = Convert.ToString(value);
			library.Save();
		}

		public string Location { get { return Text(0); } }
		public string Name { get { return Text(1); } set { Set(1, value); } }
		public string Artist { get { return Text(2); } set { Set(2, value); } }
		public string Album { get { return Text(3); } set { Set(3, value); } }
		public string Genre { get { return Text(4); } set { Set(4, value); } }
		public string Comment { get { return Text(5); } set { Set(5, value); } }
		public int Year { get { return Number(6); } set { Set(6, value); } }
		public int TrackNumber { get { return Number(7); } set { Set(7, value); } }
		public int TrackCount { get { return Number(8); } set { Set(8, value); } }

		public void Delete() {
			library.Delete(this);
		}
	}

	internal class FileTrack : Track, IITFileOrCDTrack {
		internal FileTrack(iTunesAppClass library, string[] fields) : base(library, fields) {
		}
	}
}
