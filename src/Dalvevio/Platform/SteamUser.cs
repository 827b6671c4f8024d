/*
 * Wraps a Steam account ID as a user that always reports itself signed in, with its display name
 * read from Steam once when it is built. Equality and hashing use only the ID, so two instances
 * for one account match even if their names differ.
 */
using Assets.Platforms.Dalvevio.Platform.Commons;
using Steamworks;
using System;

namespace Dalvevio.Platform
{
	public class SteamUser : AUser
	{
		public override string Name { get; }

		public override bool IsSignedIn => true;

		public readonly CSteamID SteamId;

		public SteamUser( CSteamID steamId )
		{
			SteamId = steamId;
			Name = SteamFriends.GetFriendPersonaName( steamId );
		}

		// Equality        
		public override bool Equals( object obj )
		{
			if( obj == null )
			{
				return false;
			}

			// This exact type check means an instance of a subclass never equals a SteamUser.
			if( GetType() != obj.GetType() )
			{
				return false;
			}

			return Compare( this, (SteamUser)obj );
		}

		public override int GetHashCode()
		{
			return SteamId.GetHashCode();
		}

		private static bool Compare( SteamUser lhs, SteamUser rhs )
		{
			return lhs.SteamId.Equals( rhs.SteamId );
		}

		public override string ToString()
		{
			return $"{Name} ({SteamId})";
		}
	}
}
