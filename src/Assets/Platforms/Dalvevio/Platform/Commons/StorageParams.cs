/*
 * Parameters for one savegame write: path, optional extension, title, new title, subtitle, detail
 * and icon path strings.
 */
namespace Assets.Platforms.Dalvevio.Platform.Commons {

	public struct StorageParams {
		public string Path;
		public string CustomExtension;
		public string Title;
		public string NewTitle;
		public string SubTitle;
		public string Detail;
		public string IconPath;
	}

}
