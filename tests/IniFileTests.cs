/*
 * Tests IniFile in an empty folder: reads before the file exists give 0 or the default, and after
 * one write other keys are still absent.
 */
using Xunit;

namespace OggReaderForiTunes.Tests {
	public class IniFileTests : TempFolder {
		[Fact]
		public void AbsentKeysGiveZeroOrTheDefault() {
			IniFile ini = new IniFile("test.ini");
			ini.Section = "Application";
			Assert.Equal(0, ini.ReadInteger("Left"));
			Assert.True(ini.ReadBool("Title", true));
			ini.WriteInteger("Left", 10);
			Assert.Equal(0, ini.ReadInteger("Top"));
			Assert.False(ini.ReadBool("Del", false));
		}

		[Fact]
		public void SectionsKeepTheirOwnKeys() {
			IniFile ini = new IniFile("test.ini");
			ini.Section = "A";
			ini.WriteBool("Key", true);
			ini.Section = "B";
			ini.WriteBool("Key", false);
			ini.Section = "A";
			ini.WriteInteger("Other", 5);
			// A new instance proves each write reached the file; Other, written only in A, must
			// read 0 in B.
			ini = new IniFile("test.ini");
			ini.Section = "A";
			Assert.True(ini.ReadBool("Key", false));
			Assert.Equal(5, ini.ReadInteger("Other"));
			ini.Section = "B";
			Assert.False(ini.ReadBool("Key", true));
			Assert.Equal(0, ini.ReadInteger("Other"));
		}
	}
}
