/*
 * Thin wrappers over Newtonsoft.Json: ToObject reads a JSON string into a T, and ToJson writes any
 * object as JSON.
 */
using Newtonsoft.Json;

namespace PRIVELIA.Helper.Net
{
    public static class Json
    {
        public static T ToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }
}
