// Stand-in for LitJson (JsonMapper, JsonData), handing the work on to Newtonsoft.Json.
// ToObject<T> fills public fields and properties by name, as LitJson does; unknown names are skipped.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public static class JsonMapper
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            DateParseHandling = DateParseHandling.None
        };

        public static JsonData ToObject(string json)
        {
            JsonTextReader reader = new JsonTextReader(new StringReader(json));
            reader.DateParseHandling = DateParseHandling.None;
            return JsonData.Wrap(JToken.ReadFrom(reader));
        }

        public static T ToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj, settings);
        }
    }

    // A parsed JSON value: an object, an array or a plain value.
    public class JsonData
    {
        readonly JToken token;

        JsonData(JToken token)
        {
            this.token = token;
        }

        internal static JsonData Wrap(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null)
            {
                return null;
            }
            return new JsonData(token);
        }

        public JsonData this[string prop_name]
        {
            get
            {
                JObject obj = token as JObject;
                if (obj == null)
                {
                    throw new InvalidOperationException("Instance of JsonData is not a dictionary");
                }
                JToken value;
                if (!obj.TryGetValue(prop_name, out value))
                {
                    throw new KeyNotFoundException("The given key '" + prop_name + "' was not present in the dictionary.");
                }
                return Wrap(value);
            }
        }

        public int Count
        {
            get
            {
                if (token is JObject)
                {
                    return ((JObject)token).Count;
                }
                if (token is JArray)
                {
                    return ((JArray)token).Count;
                }
                throw new InvalidOperationException("Instance of JsonData is not a collection");
            }
        }

        public ICollection<string> Keys
        {
            get
            {
                JObject obj = token as JObject;
                if (obj == null)
                {
                    throw new InvalidOperationException("Instance of JsonData is not a dictionary");
                }
                List<string> keys = new List<string>();
                foreach (JProperty p in obj.Properties())
                {
                    keys.Add(p.Name);
                }
                return keys;
            }
        }

        // As LitJson: a plain value gives its text; an object or array gives "JsonData object"/"JsonData array".
        public override string ToString()
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    return "JsonData object";
                case JTokenType.Array:
                    return "JsonData array";
                case JTokenType.Boolean:
                    return ((bool)token).ToString();
                case JTokenType.String:
                    return (string)token;
                default:
                    // Numbers are formatted here with the invariant culture, so a fraction always
                    // prints with a dot, whereas LitJson's own ToString formats a double with the
                    // current culture.
                    return ((JValue)token).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }
}
