// Stand-in for UnityEngine.Screen, QualitySettings and Cursor (Unity engine): no window or display;
// they keep the resolution, quality level and pointer visibility the game sets.
namespace UnityEngine
{
	public static class Screen
	{
		private static readonly int[,] _sizes = { { 1280, 720 }, { 1600, 900 }, { 1920, 1080 } };

		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static bool fullScreen { get; set; } = true;

		// The display's resolutions, smallest first (a new array each time, as in the engine).
		public static Resolution[] resolutions
		{
			get
			{
				Resolution[] list = new Resolution[_sizes.GetLength(0)];
				for (int i = 0; i < list.Length; i++)
				{
					list[i] = new Resolution { width = _sizes[i, 0], height = _sizes[i, 1] };
				}
				return list;
			}
		}

		// A size that is not positive is not applied (no window can have it); the mode still is.
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			if (width > 0 && height > 0)
			{
				Screen.width = width;
				Screen.height = height;
			}
			fullScreen = fullscreen;
		}
	}

	public static class QualitySettings
	{
		private static int _level;

		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			_level = index;
		}
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
	}
}
