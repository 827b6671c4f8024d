/*
 * Lets an object expose a single read-only key for looking up text.
 */
using System;

namespace SYDATO.Game.Localization
{
	public interface ILocalizable
	{
		String LocalizedKey { get; }
	}
}
