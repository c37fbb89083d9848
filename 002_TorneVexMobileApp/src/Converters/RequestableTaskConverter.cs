/*
 * Turns JSON task identifiers into RequestableTask objects, accepting either a single value or an
 * array of values. Each result is tied to the MailItem the serializer is currently filling, which
 * is found by reflection into the serializer's private state. Writing hands values straight back
 * to the serializer.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TorneVex.MobileApp.Models;
using TorneVex.Models.Api;

namespace TorneVex.MobileApp.Converters
{
    public class RequestableTaskConverter : JsonConverter
    {
        public override bool CanWrite
        {
            get { return true; }
        }

        public override bool CanRead
        {
            get { return true; }
        }

        /// <summary>
        /// Only TaskNameId is matched, yet ReadJson returns RequestableTask objects rather than
        /// TaskNameId values.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(TorneVex.Models.TaskNameId);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Invalid-operation, argument and JSON errors give null, so one bad value becomes null
            // instead of failing the whole read.
            try
            {
                if (reader.TokenType == JsonToken.Null) return null;

                // An array becomes a List of RequestableTask in source order, with each element
                // read as a JValue.
                if (reader.TokenType == JsonToken.StartArray)
                {
                    var jsonObjectArray = JArray.Load(reader);
                    var taskArray = new List<RequestableTask>();

                    foreach (JValue jsonObject in jsonObjectArray)
                    {
                        taskArray.Add(ConvertJsonObject(jsonObject, serializer));
                    }

                    return taskArray;
                }
                else
                {
                    var jsonObject = JToken.Load(reader);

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
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>
        /// Reflection reaches the non-public GetInternalSerializer method and its _serializeStack
        /// field; because each step uses ?., a missing member leaves the stack null and mail null.
        /// </summary>
        public RequestableTask ConvertJsonObject(JToken jsonObject, JsonSerializer serializer)
        {
            var flags = BindingFlags.Instance | BindingFlags.NonPublic;

            var jsonSerializerType = serializer.GetType();
            var getInternalSerializer = jsonSerializerType
                                                .GetMethod("GetInternalSerializer", flags);

            var internalSerializer = getInternalSerializer?.Invoke(serializer, null);

            var serializeStackField = internalSerializer?.GetType().GetField("_serializeStack", flags);

            var stack = serializeStackField?.GetValue(internalSerializer) as List<object>;

            MailItem mail = null;

            if (stack != null)
            {
                // The entry second from the end is taken, so a stack of [root, mail, x] yields
                // mail; with fewer than two entries, or a non-MailItem there, mail stays null.
                if (stack.Count > 1)
                {
                    mail = stack[stack.Count - 2] as MailItem;
                }
            }

            // The token is cast to int before the enum cast, so a value of 3 becomes TaskNameId 3.
            return new RequestableTask(mail, (TorneVex.Models.TaskNameId)(int)jsonObject);
        }


    }
}
