/*
 * Represents a PS4 local user identified by its LocalLoginUserId. Equality and hashing use only
 * Id, so two instances with the same Id but different names compare equal. Sign-in state is held
 * separately and is either set directly or derived when the Id is replaced.
 */
using Assets.Platforms.Dalvevio.Platform.Commons;
using Sony.NP.UserProfiles;

namespace Assets.Platforms.Dalvevio.Platform.PS4
{
    public class Ps4User : AUser
    {
        public LocalLoginUserId Id { get; private set; }
        private bool mIsSignedIn;
        public bool TrophyPackRegistered;
        
        /// <summary>
        /// Name is get-only, so it is fixed at construction; the one-argument constructor leaves it
        /// empty, and ToString then yields " (accountId)".
        /// </summary>
        public override string Name { get; }

        public override bool IsSignedIn => mIsSignedIn;

        public Ps4User(LocalLoginUserId id) : this(id, string.Empty)
        {
        }

        public Ps4User(LocalLoginUserId id, string name)
        {
            Id = id;
            Name = name;
        }

        /// <summary>
        /// The user counts as signed in only when the new Id's SceErrorCode is 0; any nonzero code
        /// marks the user signed out.
        /// </summary>
        public void UpdateLocalLoginUserId(LocalLoginUserId id)
        {
            Id = id;
            mIsSignedIn = id.SceErrorCode == 0;
        }

        public void SetSignedIn(bool signedIn)
        {
            mIsSignedIn = signedIn;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // The exact type check means an instance of a subclass never equals a plain Ps4User,
            // even with the same Id.
            if (GetType() != obj.GetType())
            {
                return false;
            }

            return Compare(this, (Ps4User)obj);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        private static bool Compare(Ps4User lhs, Ps4User rhs)
        {
            return lhs.Id.Equals(rhs.Id);
        }

        public override string ToString()
        {
            return Name + " (" + Id.AccountId + ")";
        }
    }
}
