// Stand-in for UnityEngine.Screen, ScreenOrientation and Resolution (Unity engine): the window's size, orientation and modes, set by the player;
// turning the device between portrait and landscape swaps width and height as a phone does.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static bool fullScreen;
		public static float dpi = 96f;
		public static Resolution[] resolutions = { new Resolution { width = 1280, height = 720 }, new Resolution { width = 1920, height = 1080 } };
		static ScreenOrientation current = ScreenOrientation.LandscapeLeft;

		public static ScreenOrientation orientation
		{
			get => current;
			set
			{
				current = value;
				bool land = value == ScreenOrientation.LandscapeLeft || value == ScreenOrientation.LandscapeRight;
				bool port = value == ScreenOrientation.Portrait || value == ScreenOrientation.PortraitUpsideDown;
				if (land && width < height || port && width > height) (width, height) = (height, width);
			}
		}

		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }

	public struct Resolution { public int width, height; }
}
