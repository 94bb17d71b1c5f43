using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PrilaNor.BISuit.Framework
{
    /// <summary>
    /// JSON text to and from the Hashtable, ArrayList and plain values the pages work with.
    /// </summary>
    public class clsJSON
    {
        public static string Encode(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        /// <summary>
        /// An object becomes a Hashtable, an array an ArrayList, a value its plain .NET value;
        /// dates stay text. Empty text gives null.
        /// </summary>
        public static object Decode(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) { return null; }
            JsonReader reader = new JsonTextReader(new System.IO.StringReader(json));
            reader.DateParseHandling = DateParseHandling.None;
            return ToPlain(JToken.ReadFrom(reader));
        }

        private static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    Hashtable ht = new Hashtable();
                    foreach (JProperty prop in ((JObject)token).Properties())
                    {
                        ht[prop.Name] = ToPlain(prop.Value);
                    }
                    return ht;
                case JTokenType.Array:
                    ArrayList arr = new ArrayList();
                    foreach (JToken item in (JArray)token)
                    {
                        arr.Add(ToPlain(item));
                    }
                    return arr;
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
