/*
 * Reads a JSON array into a List of TInterface by deserializing each element as TConcrete and then
 * casting it up. Because CanWrite is false, Json.NET serializes these lists its default way,
 * without calling WriteJson.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TorneVex.Models.Api
{
    /// <summary>
    /// Reads a JSON array into a List of TInterface whose items are built as TConcrete.
    /// </summary>
    public class ConcreteTypeListConverter<TConcrete, TInterface> : JsonConverter where TConcrete : TInterface
    {
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType) => typeof(List<TInterface>).IsAssignableFrom(objectType);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var items = serializer.Deserialize<List<TConcrete>>(reader);
            // A JSON null gives a null list, which is returned as null.
            return items?.ConvertAll(m => (TInterface)m);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
