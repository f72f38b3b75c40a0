using System.Drawing;
using System.Windows.Forms;

namespace OggReaderForiTunes {
	/// <summary>
	/// This is a static (i.e. shared) class that provides some methods dealing with the desktop and
	/// windows sizing.  None of the classes exposes any events.
	/// </summary>
	public static class Desktop {
		
		public static int Width {
			get { return System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width; }
		}
		
		public static int Height {
			get { return System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height; }
		}
		
		public static Rectangle Bounds {
			get { return System.Windows.Forms.Screen.PrimaryScreen.Bounds; }
		}
		
		public static int WorkAreaWidth {
			get { return System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width; }
		}
		
		public static int WorkAreaHeight {
			get { return System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height; }
		}
		
		public static Rectangle WorkArea {
			get { return System.Windows.Forms.Screen.PrimaryScreen.WorkingArea; }
		}
		
		public static string DeviceName {
			get { return System.Windows.Forms.Screen.PrimaryScreen.DeviceName; }
		}

		public static int BitsPerPixel { 
			get { return System.Windows.Forms.Screen.PrimaryScreen.BitsPerPixel; }
		}
	}
}
