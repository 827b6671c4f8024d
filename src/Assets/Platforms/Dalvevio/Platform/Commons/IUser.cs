/*
 * A platform user: display name and whether they are signed in.
 */
namespace Assets.Platforms.Dalvevio.Platform.Commons {
	public interface IUser {
		string Name { get; }
		bool IsSignedIn { get; }
	}

}
