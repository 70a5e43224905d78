// Stands in for Prime31's JSON helpers (namespace Prime31): toJson writes a list or a dictionary
// (and the public fields of the objects in it) as JSON text; dictionaryFromJson reads a JSON object
// into a Dictionary<string, object> (objects as dictionaries, arrays as List<object>, whole numbers
// as long, other numbers as double). The writing is done by System.Text.Json, the reading by the
// Facebook stand-in's JSON reader.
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
            return Facebook.MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
        }
    }
}
