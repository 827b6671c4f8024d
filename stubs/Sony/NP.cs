// Stand-in for Sony's NP toolkit for PS4 (not available outside the console SDK): the types the PS4 platform files name.
namespace Sony.NP
{
    public enum ServiceTypes
    {
    }

    public enum FunctionTypes
    {
    }

    public class RequestBase
    {
    }

    public class ResponseBase
    {
        public Core.ReturnCodes ReturnCode { get; protected set; }
    }

    public class NpCallbackEvent
    {
        public ServiceTypes Service { get; internal set; }
        public FunctionTypes ApiCalled { get; internal set; }
        public uint NpRequestId { get; internal set; }
        public ResponseBase Response { get; internal set; }
        public Core.UserServiceUserId UserId { get; internal set; }
        public RequestBase Request { get; internal set; }
    }
}

namespace Sony.NP.Core
{
    public enum ReturnCodes
    {
    }

    public struct UserServiceUserId
    {
    }
}

namespace Sony.NP.UserProfiles
{
    public struct LocalLoginUserId
    {
        public int SceErrorCode;
        public ulong AccountId;
    }
}
