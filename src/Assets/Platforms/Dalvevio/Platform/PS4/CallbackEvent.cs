/*
 * Copies the fields of a native NP callback event into a plain struct. The return code is lifted
 * out of the response into its own field, so it can be read without going through Response.
 */
namespace Assets.Platforms.Dalvevio.Platform.PS4
{
    public struct CallbackEvent
    {
        public Sony.NP.ServiceTypes Service;
        public Sony.NP.FunctionTypes ApiCalled;
        public uint NpRequestId;
        public Sony.NP.ResponseBase Response;
        public Sony.NP.Core.UserServiceUserId UserId;
        public Sony.NP.RequestBase Request;
        public Sony.NP.Core.ReturnCodes ReturnCode;

        public CallbackEvent(Sony.NP.NpCallbackEvent nativeEvent)
        {
            Service = nativeEvent.Service;
            ApiCalled = nativeEvent.ApiCalled;
            NpRequestId = nativeEvent.NpRequestId;
            Response = nativeEvent.Response;
            UserId = nativeEvent.UserId;
            Request = nativeEvent.Request;
            // ReturnCode comes from the response, not from the native event itself, so it holds
            // whatever the response carried when this struct was built.
            ReturnCode = nativeEvent.Response.ReturnCode;
        }
    }
}
