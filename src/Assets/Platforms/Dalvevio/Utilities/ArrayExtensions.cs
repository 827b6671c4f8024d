/*
 * Sorts an array in place by insertion and returns that same array, so calls can be chained.
 */
using System;

namespace Assets.Platforms.Dalvevio.Utilities
{
	public static class ArrayExtensions
	{
		/// <summary>
		/// @ref https://visualstudiomagazine.com/articles/2015/02/01/fast-sorting-in-net.aspx
		/// </summary>
		public static T[] InsertionSort<T>( this T[] self, Comparison<T> comparison )
		{
			if( self == null )
			{
				throw new ArgumentNullException( nameof( self ) );
			}

			if( comparison == null )
			{
				throw new ArgumentNullException( nameof( comparison ) );
			}

			var i = 1;
			for( var n = self.Length; i < n; ++i )
			{
				T k = self[i];

				var j = i - 1;
				// The strict greater-than stops at equal elements, keeping their order; e.g.
				// [3,1,2] becomes [1,3,2] at i=1, then [1,2,3] at i=2.
				for( ; j >= 0 && comparison( self[j], k ) > 0; j-- )
				{
					self[j + 1] = self[j];
				}

				self[j + 1] = k;
			}

			return self;
		}
	}
}
