/*
 * Errors the platform layer reports, covering users, storage, lobbies, connections, corrupted
 * data, controllers and loading or deleting; NoError is the zero value, so an unset PlatformError
 * reads as no error.
 */
namespace Assets.Platforms.Dalvevio.Platform.Commons {
	public enum PlatformError {
		NoError,
		NoUser,
		SignOut,
		StorageCreationError,
		StorageOutOfStorage,
		StorageCorrupted,
		SavegameError,
		NoOnlineUser,
		NoMultiplayerPriviledge,
		UnableToCreateLobby,
		UnableToJoinLobby,
		UnableToJoinLobbyWithCurrentUser,
		HostDisconnected,
		ClientDisconnected,
		ServiceDisconnected,
		NetworkDisconnected,
		ConnectionError,
		KickedOut,
		GameCouldNotBeLoaded,
		PlayerUnresponsive,
		LevelCouldNotBeloaded,
		UserDataCorrupted,
		CampaignDataCorrupted,
		SettingsCorrupted,
		ControllerDisconnected,
		LoadgameError,
		DeleteError,
		StorageDeleteError = DeleteError
	}

}
