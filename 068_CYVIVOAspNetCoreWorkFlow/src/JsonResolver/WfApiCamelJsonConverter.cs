using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace CYVIVO.AspNetCore.WorkFlow.JsonResolver
{
    /// <summary>
    /// Writes Elsa entities and the types in the Elsa.Server.Api.Models namespace with camel-case
    /// names, using settings of its own instead of the serializer that is passed in.
    /// </summary>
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

        public override bool CanConvert(Type objectType) => typeof(Elsa.Models.Entity).IsAssignableFrom(objectType) || (objectType.FullName).Contains("Elsa.Server.Api.Models");

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Reads the next token as a string and deserializes the JSON text it contains.
            return JsonConvert.DeserializeObject(reader.ReadAsString(), objectType, Settings);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Lists and dictionaries are wrapped in array tokens; every other value is wrapped in
            // object tokens.
            var isWriteArrayOjbect = value is IList || value is IDictionary;
            if (isWriteArrayOjbect)
                writer.WriteStartArray();
            else
                writer.WriteStartObject();

            // The separately serialized text has its outer brackets removed and is written raw
            // inside the writer's own start and end tokens. For example, {"a":1} becomes "a":1.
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
