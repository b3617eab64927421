// NServiceKit.Text stand-in: the JSON reading the app calls, handed on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace NServiceKit.Text
{
    /// <summary>
    /// Only ISO8601 is declared in this stub, and nothing here reads JsConfig.DateHandler or
    /// TreatEnumAsInteger, so setting either changes nothing. In NServiceKit.Text, JsonDateHandler
    /// has other members too, and those two settings choose how dates and enums are written as
    /// JSON.
    /// </summary>
    public enum JsonDateHandler { ISO8601 = 2 }

    public static partial class JsConfig
    {
        internal static readonly Dictionary<Type, Func<string, object>> DeSerializeFns = new Dictionary<Type, Func<string, object>>();

        /// <summary>Dates are read in any of the forms Newtonsoft knows, ISO 8601 among them.</summary>
        public static JsonDateHandler DateHandler { get; set; }

        /// <summary>Enums are read from their integers and from their names alike.</summary>
        public static bool TreatEnumAsInteger { get; set; }
    }

    public static partial class JsConfig<T>
    {
        static Func<string, T> _deSerializeFn;

        /// <summary>Reads every JSON value of type T from its text.</summary>
        public static Func<string, T> DeSerializeFn
        {
            get => _deSerializeFn;
            set
            {
                _deSerializeFn = value;
                lock (JsConfig.DeSerializeFns)
                {
                    if (value == null)
                        JsConfig.DeSerializeFns.Remove(typeof(T));
                    else
                        JsConfig.DeSerializeFns[typeof(T)] = text => value(text);
                }
            }
        }
    }

    public static partial class JsonSerializer
    {
        /// <summary>Empty text gives default(T); a string may come bare or quoted; properties are set through private setters too.</summary>
        public static T DeserializeFromString<T>(string value)
        {
            if (string.IsNullOrEmpty(value))
                return default;
            if (typeof(T) == typeof(string) && !value.TrimStart().StartsWith("\""))
                return (T)(object)value;
            var settings = new JsonSerializerSettings { ContractResolver = new SetterResolver(), DateParseHandling = DateParseHandling.None };
            lock (JsConfig.DeSerializeFns)
                settings.Converters.Add(new FnConverter(new Dictionary<Type, Func<string, object>>(JsConfig.DeSerializeFns)));
            return JsonConvert.DeserializeObject<T>(value, settings);
        }

        class SetterResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                if (!property.Writable && member is PropertyInfo info && info.SetMethod != null)
                    property.Writable = true;
                return property;
            }
        }

        class FnConverter : JsonConverter
        {
            readonly Dictionary<Type, Func<string, object>> _fns;

            public FnConverter(Dictionary<Type, Func<string, object>> fns)
            {
                _fns = fns;
            }

            public override bool CanConvert(Type objectType) => _fns.ContainsKey(objectType);

            public override bool CanWrite => false;

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer) =>
                reader.TokenType == JsonToken.Null ? null : _fns[objectType](Convert.ToString(reader.Value, System.Globalization.CultureInfo.InvariantCulture));

            public override void WriteJson(JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer) => throw new NotSupportedException();
        }
    }
}
