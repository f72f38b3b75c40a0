using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace OggReaderForiTunes.Properties {
	/// <summary>
	/// Reads the Vorbis comments of an Ogg Vorbis file. The file is read only as far as the
	/// comment header, the second packet. A file that is not Ogg Vorbis throws.
	/// </summary>
	public class OggReader {
		private Dictionary<string, string> comments = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public OggReader(string path) {
			List<byte[]> packets = new List<byte[]>();
			using(BinaryReader reader = new BinaryReader(new FileStream(path, FileMode.Open, FileAccess.Read))) {
				MemoryStream packet = new MemoryStream();
				while(packets.Count < 2) {
					// A page: "OggS", the header up to the segment count, then the segment table.
					// A segment shorter than 255 bytes ends a packet; a packet may run over pages.
					byte[] header = reader.ReadBytes(27);
					if(header.Length < 27 || Encoding.ASCII.GetString(header, 0, 4) != "OggS") {
						throw new InvalidDataException("Ogg page expected: " + path);
					}
					foreach(byte length in reader.ReadBytes(header[26])) {
						packet.Write(reader.ReadBytes(length), 0, length);
						if(length < 255) {
							packets.Add(packet.ToArray());
							packet = new MemoryStream();
							if(packets.Count == 2) {
								break;
							}
						}
					}
				}
			}
			CheckHeader(packets[0], 1, path);
			CheckHeader(packets[1], 3, path);
			// The comment header: the vendor string, then the count of NAME=value entries, each
			// length little-endian and each text UTF-8.
			using(BinaryReader comment = new BinaryReader(new MemoryStream(packets[1], 7, packets[1].Length - 7))) {
				comment.ReadBytes(comment.ReadInt32());
				int count = comment.ReadInt32();
				for(int i = 0; i < count; i++) {
					string entry = Encoding.UTF8.GetString(comment.ReadBytes(comment.ReadInt32()));
					int equal = entry.IndexOf('=');
					if(equal > 0 && !comments.ContainsKey(entry.Substring(0, equal))) {
						comments.Add(entry.Substring(0, equal), entry.Substring(equal + 1));
					}
				}
			}
		}

		private static void CheckHeader(byte[] packet, byte type, string path) {
			if(packet.Length < 7 || packet[0] != type || Encoding.ASCII.GetString(packet, 1, 6) != "vorbis") {
				throw new InvalidDataException("Vorbis header expected: " + path);
			}
		}

		private string Get(string name) {
			string value;
			return comments.TryGetValue(name, out value) ? value : "";
		}

		public string Title { get { return Get("TITLE"); } }
		public string Artist { get { return Get("ARTIST"); } }
		public string Album { get { return Get("ALBUM"); } }
		public string Genre { get { return Get("GENRE"); } }
		public string Date { get { return Get("DATE"); } }
		public string Comment { get { return Get("COMMENT"); } }
		public string TrackNumber { get { return Get("TRACKNUMBER"); } }
	}
}
