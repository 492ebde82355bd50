// Stand-in for fastJSON: hands on to Newtonsoft.Json, writing the type name of each object so that
// ToObject can rebuild the same classes from the text alone. Non-ASCII characters are escaped, as
// the program stores the text as ASCII.
using Newtonsoft.Json;

namespace fastJSON
{
    public static class JSON
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Objects,
            StringEscapeHandling = StringEscapeHandling.EscapeNonAscii
        };

        public static string ToJSON(object obj)
        {
            return JsonConvert.SerializeObject(obj, typeof(object), Settings);
        }

        public static object ToObject(string json)
        {
            return JsonConvert.DeserializeObject(json, Settings);
        }
    }
}
