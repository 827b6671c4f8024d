/*
 * Dictionary helpers that store a missing key before returning its value, serving as defaults and
 * running integer counters.
 */
using System.Collections.Generic;

namespace Assets.Platforms.Dalvevio.Utilities
{
	public static class DictionaryExtensions
	{
		/// <summary>
		/// Attempts to get the value, and if it doesn't exist it adds defaultValue. This allows stats etc to quickly record values if needed
		/// </summary>
		public static TValue GetAndAddDefault<TKey, TValue>( this IDictionary<TKey, TValue> self, TKey key, TValue defaultValue = default )
		{
			if( !self.TryGetValue( key, out var value ) )
			{
				self.Add( key, defaultValue );
				// This reads back the entry just added, so the result equals defaultValue.
				value = self[key];
			}

			return value;
		}

		/// <summary>
		/// If there is no item at key, initialize it as a value of 0 and then apply the delta
		/// </summary>
		public static int ApplyDelta<TKey>( this IDictionary<TKey, int> self, TKey key, int delta, int initialDefault = 0 )
		{
			if( !self.TryGetValue( key, out var currentValue ) )
			{
				currentValue = initialDefault;
			}

			// Example: with the key missing, initialDefault 5 and delta -2, this stores and
			// returns 3.
			currentValue += delta;

			// The indexer adds a missing key or overwrites an existing one.
			self[key] = currentValue;

			return currentValue;
		}
	}
}
