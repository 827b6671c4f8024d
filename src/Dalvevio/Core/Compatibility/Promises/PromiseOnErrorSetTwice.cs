/*
 * An exception signalling that an error callback was set twice, with a fixed message.
 */
using System;

namespace Dalvevio.Core.Compatibility.Promises
{
	public class PromiseOnErrorSetTwice : Exception
	{
		public PromiseOnErrorSetTwice() : base( "Set error callback twice!" )
		{

		}
	}
}
