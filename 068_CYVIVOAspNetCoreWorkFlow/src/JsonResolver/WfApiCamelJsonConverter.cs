/*
 * A Newtonsoft.Json converter that reads and writes Elsa entities and Elsa.Server.Api.Models types
 * with camel-cased property names. It uses its own settings in place of the caller's serializer
 * settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace CYVIVO.AspNetCore.WorkFlow.JsonResolver
{
    public class WfApiCamelJsonConverter : JsonConverter
    {
        JsonSerializerSettings Settings { get; set; }

        public WfApiCamelJsonConverter()
        {
            this.Settings = new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            };
        }

        /// <summary>
        /// Types match either by being assignable to Elsa.Models.Entity or by the namespace text
        /// appearing in FullName. A generic type whose argument lives in that namespace therefore
        /// also matches.
        /// </summary>
        public override bool CanConvert(Type objectType) => typeof(Elsa.Models.Entity).IsAssignableFrom(objectType) || (objectType.FullName).Contains("Elsa.Server.Api.Models");

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Loads the current token and deserializes it with the converter's own settings.
            return JToken.Load(reader).ToObject(objectType, JsonSerializer.Create(Settings));
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Lists are wrapped in array tokens; every other value, dictionaries included, is wrapped in
            // object tokens.
            var isWriteArrayOjbect = value is IList;
            if (isWriteArrayOjbect)
                writer.WriteStartArray();
            else
                writer.WriteStartObject();

            // The whole value is serialized with camel-case settings, and the first and last
            // characters, the outer braces or brackets, are stripped. The rest is written raw
            // between the tokens opened above, so {"definitionId":"a"} is written as
            // "definitionId":"a" inside the writer's own object.
            var str = JsonConvert.SerializeObject(value, Settings);
            if (str.Length > 1) str = str.Substring(1, str.Length - 2);
            writer.WriteRaw(str);

            if (isWriteArrayOjbect)
                writer.WriteEndArray();
            else
                writer.WriteEndObject();
        }
    }
}
