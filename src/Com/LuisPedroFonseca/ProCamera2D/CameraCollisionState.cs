/*
 * Collision flags for the camera's four corners, one vertical and one horizontal hit per corner.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
	public struct CameraCollisionState {

		public bool VTopLeft;
		public bool HTopLeft;

		public bool VTopRight;
		public bool HTopRight;

		public bool VBottomLeft;
		public bool HBottomLeft;

		public bool VBottomRight;
		public bool HBottomRight;
	}
}
