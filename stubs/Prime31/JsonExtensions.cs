// Stands in for Prime31's JSON helpers (namespace Prime31): toJson writes a list or a dictionary
// (and the public fields of the objects in it) as JSON text; dictionaryFromJson reads a JSON object
// into a Dictionary<string, object> (objects as dictionaries, arrays as List<object>, whole numbers
// as long, other numbers as double). The work is done by System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace Prime31
{
    public static class JsonExtensions
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string toJson(this IList obj)
        {
            return JsonSerializer.Serialize<object>(obj, options);
        }

        public static string toJson(this IDictionary obj)
        {
            return JsonSerializer.Serialize<object>(obj, options);
        }

        /// <summary>Null when the text is not a JSON object.</summary>
        public static Dictionary<string, object> dictionaryFromJson(this string json)
        {
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                {
                    return ToObject(doc.RootElement) as Dictionary<string, object>;
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        dict[p.Name] = ToObject(p.Value);
                    }
                    return dict;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        list.Add(ToObject(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
