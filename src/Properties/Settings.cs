namespace OggReaderForiTunes.Properties {
	/// <summary>
	/// The application's settings. The window position and the options are kept in the ini file
	/// instead, so it holds none.
	/// </summary>
	public sealed class Settings : System.Configuration.ApplicationSettingsBase {
	}
}
