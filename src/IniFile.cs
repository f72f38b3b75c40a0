using System.Collections.Generic;
using System.IO;

namespace OggReaderForiTunes {
	/// <summary>
	/// Reads and writes keys of one section of an ini file. A name without a folder lies in the
	/// current folder. Each write is stored in the file at once.
	/// </summary>
	public class IniFile {
		private string fileName;

		public IniFile(string fileName) {
			this.fileName = fileName;
		}

		public string Section { get; set; }

		/// <summary>
		/// Returns the key's value, or 0 when the file, the section or the key is absent.
		/// </summary>
		public int ReadInteger(string key) {
			int value;
			int.TryParse(Read(key), out value);
			return value;
		}

		public bool ReadBool(string key, bool defaultValue) {
			string value = Read(key);
			return value == null ? defaultValue : value != "0";
		}

		public void WriteInteger(string key, int value) {
			Write(key, value.ToString());
		}

		public void WriteBool(string key, bool value) {
			Write(key, value ? "1" : "0");
		}

		private List<string> ReadLines() {
			return File.Exists(fileName) ? new List<string>(File.ReadAllLines(fileName)) : new List<string>();
		}

		/// <summary>
		/// Returns the line of the key in Section, or -1. end is the line where a new key of
		/// Section goes, or -1 when the file has no such section.
		/// </summary>
		private int Find(List<string> lines, string key, out int end) {
			bool inSection = false;
			end = -1;
			for(int i = 0; i < lines.Count; i++) {
				string text = lines[i].Trim();
				int equal = text.IndexOf('=');
				if(text.StartsWith("[") && text.EndsWith("]")) {
					inSection = string.Compare(text.Substring(1, text.Length - 2).Trim(), Section, true) == 0;
				} else if(inSection && equal > 0 && string.Compare(text.Substring(0, equal).Trim(), key, true) == 0) {
					return i;
				}
				if(inSection && text.Length > 0) {
					end = i + 1;
				}
			}
			return -1;
		}

		private string Read(string key) {
			List<string> lines = ReadLines();
			int end;
			int index = Find(lines, key, out end);
			return index < 0 ? null : lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
		}

		private void Write(string key, string value) {
			List<string> lines = ReadLines();
			int end;
			int index = Find(lines, key, out end);
			string line = key + "=" + value;
			if(index >= 0) {
				lines[index] = line;
			} else if(end >= 0) {
				lines.Insert(end, line);
			} else {
				lines.Add("[" + Section + "]");
				lines.Add(line);
			}
			File.WriteAllLines(fileName, lines.ToArray());
		}
	}
}
