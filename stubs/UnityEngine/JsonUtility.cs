// Stand-in for Unity's UnityEngine.JsonUtility over Newtonsoft.Json: Unity's serialized fields only, no properties or dictionaries.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            Converters = { new ObjectReferenceConverter() },
            DateParseHandling = DateParseHandling.None,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj) => ToJson(obj, false);

        /// <summary>
        /// A MonoBehaviour or ScriptableObject passed in here goes through ObjectReferenceConverter
        /// and comes out as {"instanceID":n}, whereas Unity writes its serialized fields. FromJson
        /// to such a type gives null here, where Unity throws an ArgumentException.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint) => obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type) => string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject(json, type, settings);

        sealed class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) => Serialization.Fields(objectType).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                p.Ignored = false;
                p.ValueProvider = new FieldValues((FieldInfo)member);
                return p;
            }
        }

        // Unity writes no nulls: a missing string, array or list is written empty.
        sealed class FieldValues : IValueProvider
        {
            readonly FieldInfo field;

            public FieldValues(FieldInfo field)
            {
                this.field = field;
            }

            public object GetValue(object target)
            {
                object value = field.GetValue(target);
                Type t = field.FieldType;
                if (value != null || typeof(Object).IsAssignableFrom(t))
                {
                    return value;
                }
                if (t == typeof(string))
                {
                    return "";
                }
                return t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : t != field.DeclaringType ? Serialization.New(t) : null;
            }

            public void SetValue(object target, object value) => field.SetValue(target, value);
        }

        // References to engine objects are written as Unity writes them, {"instanceID":n}, and not read back.
        sealed class ObjectReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("instanceID");
                writer.WriteValue(value is Object o && o ? o.GetInstanceID() : 0);
                writer.WriteEndObject();
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                JToken.Load(reader);
                return existingValue;
            }
        }
    }
}
