// Stand-in for the GameSparks SDK responses (GameSparks.Api.Responses) and the only-`using`ed GameSparks.Api.Messages namespace.
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    public class LogEventResponse : GSTypedResponse
    {
        public LogEventResponse(GSData response) : base(response) { }
    }

    public class AuthenticationResponse : GSTypedResponse
    {
        public AuthenticationResponse(GSData response) : base(response) { }

        public string UserId => response.GetString("userId");
    }

    public class RegistrationResponse : GSTypedResponse
    {
        public RegistrationResponse(GSData response) : base(response) { }

        public string UserId => response.GetString("userId");
    }
}

namespace GameSparks.Api.Messages
{
    internal class MessagesPlaceholder { }
}
