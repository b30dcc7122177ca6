/*
 * Lets Json.NET store System.Net.IPAddress values as their text notation and parse them back when
 * reading.
 */
using System;
using Newtonsoft.Json;
using System.Net;
using Newtonsoft.Json.Linq;

namespace ZALRIVO.PG5.Addon.EasyUpdateWizard.FIleHandlers
{
    class IPAddressConverter : Newtonsoft.Json.JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return (objectType == typeof(System.Net.IPAddress));
        }

        public override void WriteJson(JsonWriter writer, Object value, JsonSerializer serializer)
        {
            IPAddress ipaddress = (IPAddress)value;
            // Written as a JSON string in the address's standard text form.
            writer.WriteValue(ipaddress.ToString());
        }

        public override Object ReadJson(JsonReader reader, Type objectType, Object existingValue, JsonSerializer serializer)
        {
            JToken token = JToken.Load(reader);
            // A null address keeps the value the object already holds, as a missing one does.
            if (token.Type == JTokenType.Null)
            {
                return existingValue;
            }
            // IPAddress.Parse throws FormatException for text that is not an address, which aborts
            // the whole deserialization.
            return IPAddress.Parse(token.Value<String>());
        }
    }
}
