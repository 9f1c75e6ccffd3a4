// Stand-in for the GameSparks SDK core (GameSparks.Core): GS, GSData over JSON, and the typed request/response bases that talk to the in-process Backend.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GameSparks.Core
{
    public static class GS
    {
        public static Action<bool> GameSparksAvailable;
    }

    public class GSData
    {
        private readonly JObject data;

        public GSData(JObject data)
        {
            this.data = data ?? new JObject();
        }

        public string JSON => data.ToString(Formatting.None);

        public bool ContainsKey(string key) => data.ContainsKey(key);

        private JToken Get(string key, params JTokenType[] types)
        {
            JToken token = data[key];
            return token != null && types.Contains(token.Type) ? token : null;
        }

        private static readonly JTokenType[] Number = { JTokenType.Integer, JTokenType.Float };

        public string GetString(string key) => (string)Get(key, JTokenType.String);

        public int? GetInt(string key) => (int?)Get(key, Number);

        public float? GetFloat(string key) => (float?)Get(key, Number);

        public bool? GetBoolean(string key) => (bool?)Get(key, JTokenType.Boolean);

        public GSData GetGSData(string key) => Get(key, JTokenType.Object) is JObject o ? new GSData(o) : null;

        public List<GSData> GetGSDataList(string key) => (Get(key, JTokenType.Array) as JArray)?.OfType<JObject>().Select(o => new GSData(o)).ToList();

        public List<int> GetIntList(string key) => (Get(key, JTokenType.Array) as JArray)?.Select(t => (int)t).ToList();

        public List<string> GetStringList(string key) => (Get(key, JTokenType.Array) as JArray)?.Select(t => (string)t).ToList();
    }

    public class GSTypedResponse
    {
        protected readonly GSData response;

        public GSTypedResponse(GSData response)
        {
            this.response = response;
        }

        public bool HasErrors => response.ContainsKey("error");

        public GSData Errors => response.GetGSData("error");

        public GSData ScriptData => response.GetGSData("scriptData");
    }

    public abstract class GSTypedRequest<TRequest, TResponse> where TRequest : GSTypedRequest<TRequest, TResponse> where TResponse : GSTypedResponse
    {
        protected readonly JObject request = new JObject();

        protected GSTypedRequest(string requestClass)
        {
            request["@class"] = requestClass;
        }

        protected TRequest Set(string key, JToken value)
        {
            request[key] = value;
            return (TRequest)this;
        }

        // The backend acts at once; the reply reaches the callback on a later frame through GameSparksUnity.
        public void Send(Action<TResponse> callback)
        {
            // Where the SDK sends the request over a connection to the GameSparks service, Backend
            // builds the reply here in the same process, so no request waits on a network or times
            // out.
            JObject reply = GameSparks.Backend.Handle(request);
            GameSparksUnity.Queue(() => callback?.Invoke((TResponse)Activator.CreateInstance(typeof(TResponse), new GSData(reply))));
        }
    }
}
