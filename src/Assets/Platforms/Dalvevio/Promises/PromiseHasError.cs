/*
 * Wraps an error in an exception that reuses its message and keeps it as InnerException.
 */
using System;

namespace Assets.Platforms.Dalvevio.Promises
{
     public class PromiseHasError : Exception
    {

        public PromiseHasError(Exception error)
            : base(error.Message, error)
        {
        }

    }
}
