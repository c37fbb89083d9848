/*
 * A Json.NET converter for values declared as IUserApiUserItem or as an ICollection of them.
 * Reading accepts a single object or an array, and picks a concrete type from each object's Type
 * field; only the mail type yields an item, which the serializer then fills. Invalid-operation,
 * argument and JSON errors make the read return null instead of throwing. Writing hands the value
 * straight back to the serializer.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TorneVex.Types.Utils
{
    public class UserApiItemConverter : JsonConverter
    {
        public override bool CanWrite => true;

        public override bool CanRead => true;

        public override bool CanConvert(Type objectType)
        {
            // Only the exact interface type and ICollection of it match, not a List or any other
            // collection type declared on a property.
            return objectType == typeof(TorneVex.Models.Api.IUserApiUserItem) || objectType == typeof(System.Collections.Generic.ICollection<TorneVex.Models.Api.IUserApiUserItem>);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }

        public override Object ReadJson(JsonReader reader, Type objectType, Object existingValue, JsonSerializer serializer)
        {
            try
            {
                // A JSON null gives null for either shape.
                if (reader.TokenType == JsonToken.Null)
                    return null;

                if(reader.TokenType == JsonToken.StartArray)
                {
                    JArray jsonArray = JArray.Load(reader);
                    List<TorneVex.Models.Api.IUserApiUserItem> list = new List<TorneVex.Models.Api.IUserApiUserItem>();
                    // Each element is converted on its own. An element whose Type is not mail is
                    // added as a null entry rather than skipped.
                    foreach(JObject obj in jsonArray)
                    {
                        list.Add(ConvertJsonObject(obj, serializer));
                    }
                    // A List satisfies the ICollection target type.
                    return list;
                }
                else
                {
                    JObject jsonObject = JObject.Load(reader);
                    return ConvertJsonObject(jsonObject, serializer);
                }
            }
            catch (InvalidOperationException)
            {
                return null;
            }
            catch (ArgumentException)
            {
                return null;
            }
            catch(JsonException)
            {
                return null;
            }
        }

        public TorneVex.Models.Api.IUserApiUserItem ConvertJsonObject(JObject jsonObject, JsonSerializer serializer)
        {
            TorneVex.Models.Api.IUserApiUserItem uai;
            // Type is read as an int and compared with ItemType.Mail. Any other value returns null
            // without populating anything.
            if(jsonObject["Type"].Value<int>() == (int)TorneVex.Models.ItemType.Mail)
            {
                uai = new TorneVex.Models.Api.UserApiMailItem();
            }
            else
            {
                return null;
            }
            // Load has already consumed the original reader, so Populate copies the loaded
            // object's properties onto the new instance through a fresh reader.
            serializer.Populate(jsonObject.CreateReader(), uai);
            return uai;
        }
    }
}
