/*
 * Base for platform users: subclasses provide the name and sign-in state, and ToString returns the
 * name alone.
 */
namespace Assets.Platforms.Dalvevio.Platform.Commons
{
    public abstract class AUser : IUser
    {
        public abstract string Name { get; }
        public abstract bool IsSignedIn { get; }

        public override string ToString()
        {
            return Name;
        }
    }
}
