/*
 * Tests OggReader on copied sample files: the seven named comments, empty strings for absent
 * names, and an exception for a non-Ogg file.
 */
using System;
using System.IO;
using OggReaderForiTunes.Properties;
using Xunit;

namespace OggReaderForiTunes.Tests {
	public class OggReaderTests : TempFolder {
		[Fact]
		public void ReadsTheSevenComments() {
			OggReader tag = new OggReader(Copy("tagged.ogg"));
			Assert.Equal("Title テスト", tag.Title);
			Assert.Equal("Artist A", tag.Artist);
			Assert.Equal("Album B", tag.Album);
			Assert.Equal("Rock", tag.Genre);
			Assert.Equal("2004-05-01", tag.Date);
			Assert.Equal("Hello", tag.Comment);
			// TrackNumber stays the raw text 3/12, unsplit.
			Assert.Equal("3/12", tag.TrackNumber);
		}

		[Fact]
		public void AbsentNamesAreEmptyAndOtherFilesThrow() {
			OggReader tag = new OggReader(Copy("form.ogg"));
			Assert.Equal("Only title", tag.Title);
			Assert.Equal("", tag.Artist);
			Assert.Equal("", tag.Date);
			File.WriteAllText("text.ogg", "not an Ogg file");
			// Fifteen bytes cannot fill the 27-byte page header, so the constructor throws.
			Assert.ThrowsAny<Exception>(() => new OggReader("text.ogg"));
		}
	}
}
