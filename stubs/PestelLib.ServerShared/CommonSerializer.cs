// Stand-in for the maker's framework (PestelLib.ServerShared.CommonSerializer): hands on to Newtonsoft.Json (UTF-8 JSON bytes).
using System.Text;
using Newtonsoft.Json;

namespace PestelLib.ServerShared
{
    public static class CommonSerializer
    {
        private static readonly JsonSerializerSettings ReadSettings = new JsonSerializerSettings
        {
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static byte[] Serialize(object value)
        {
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value));
        }

        // No data (null or empty) reads as the type's default.
        public static T Deserialize<T>(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return default(T);
            }
            return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(data), ReadSettings);
        }
    }
}
