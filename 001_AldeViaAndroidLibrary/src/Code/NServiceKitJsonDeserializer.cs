/*
 * Adapts NServiceKit's JSON parser to RestSharp's deserializer interface, so a REST response body
 * is turned into T.
 */
using NServiceKit.Text;
using RestSharp;
using RestSharp.Deserializers;
using System;
using System.Globalization;

using RestSharp.Extensions;

namespace AldeVia.AndroidLibrary.Code
{
    public class NServiceKitJsonDeserializer : IDeserializer
    {
        public string RootElement { get; set; }
        public string Namespace { get; set; }
        public string DateFormat { get; set; }
        public CultureInfo Culture { get; set; }

        public NServiceKitJsonDeserializer()
        {
            Culture = CultureInfo.InvariantCulture;
        }

        public T Deserialize<T>(IRestResponse response)
        {
            return Deserialize<T>(response.Content);
        }

        public T Deserialize<T>(string rawValue)
        {
            // These settings live on NServiceKit's static JsConfig, so after the first call they
            // apply to every NServiceKit serialization in the process: ISO 8601 dates, enums as
            // numbers, Guids from their string form, and nullable DateTimeOffset read through
            // DateTimeOffset.Parse, with a null string giving null.
            JsConfig.DateHandler = JsonDateHandler.ISO8601;
            JsConfig.TreatEnumAsInteger = true;
            JsConfig<Guid>.DeSerializeFn = guid => new Guid(guid);
            JsConfig<DateTimeOffset?>.DeSerializeFn = datetime => datetime != null ? DateTimeOffset.Parse(datetime) : (DateTimeOffset?)null;
            
            return JsonSerializer.DeserializeFromString<T>(rawValue);
        }
    }
}
