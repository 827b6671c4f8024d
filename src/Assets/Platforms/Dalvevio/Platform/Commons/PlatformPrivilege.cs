/*
 * Privileges checked through IPlatform.CheckPrivilege; Multiplayer is the only one defined.
 */
namespace Assets.Platforms.Dalvevio.Platform.Commons {
	public enum PlatformPrivilege {
		Multiplayer
	}

}
