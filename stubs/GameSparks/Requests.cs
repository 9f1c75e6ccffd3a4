// Stand-in for the GameSparks SDK requests (GameSparks.Api.Requests): each builds the request JSON the real service took.
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
    public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
    {
        public LogEventRequest() : base(".LogEventRequest") { }

        public LogEventRequest SetEventKey(string eventKey) => Set("eventKey", eventKey);

        public LogEventRequest SetEventAttribute(string name, string value) => Set(name, value);

        public LogEventRequest SetEventAttribute(string name, long value) => Set(name, value);
    }

    public class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, AuthenticationResponse>
    {
        // The SDK adds the device id itself; SystemInfo.deviceUniqueIdentifier is not available here, so every run is the same fixed device.
        public DeviceAuthenticationRequest() : base(".DeviceAuthenticationRequest")
        {
            request["deviceId"] = "local-device";
        }

        public DeviceAuthenticationRequest SetDisplayName(string displayName) => Set("displayName", displayName);
    }

    public class FacebookConnectRequest : GSTypedRequest<FacebookConnectRequest, AuthenticationResponse>
    {
        public FacebookConnectRequest() : base(".FacebookConnectRequest") { }

        public FacebookConnectRequest SetAccessToken(string accessToken) => Set("accessToken", accessToken);
    }

    public class GooglePlusConnectRequest : GSTypedRequest<GooglePlusConnectRequest, AuthenticationResponse>
    {
        public GooglePlusConnectRequest() : base(".GooglePlusConnectRequest") { }

        public GooglePlusConnectRequest SetCode(string code) => Set("code", code);
    }

    public class RegistrationRequest : GSTypedRequest<RegistrationRequest, RegistrationResponse>
    {
        public RegistrationRequest() : base(".RegistrationRequest") { }

        public RegistrationRequest SetDisplayName(string displayName) => Set("displayName", displayName);

        public RegistrationRequest SetUserName(string userName) => Set("userName", userName);

        public RegistrationRequest SetPassword(string password) => Set("password", password);
    }

    public class AuthenticationRequest : GSTypedRequest<AuthenticationRequest, AuthenticationResponse>
    {
        public AuthenticationRequest() : base(".AuthenticationRequest") { }

        public AuthenticationRequest SetUserName(string userName) => Set("userName", userName);

        public AuthenticationRequest SetPassword(string password) => Set("password", password);
    }
}
