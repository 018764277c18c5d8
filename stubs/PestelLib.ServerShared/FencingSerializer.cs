// Stand-in for the maker's framework (PestelLib.FencingSerialization.FencingSerializer): the game's serializer, handing on to Newtonsoft.Json like CommonSerializer.
using PestelLib.ServerShared;

namespace PestelLib.FencingSerialization
{
    public static class FencingSerializer
    {
        public static byte[] Serialize(object value)
        {
            return CommonSerializer.Serialize(value);
        }

        public static T Deserialize<T>(byte[] data)
        {
            return CommonSerializer.Deserialize<T>(data);
        }

        public static T Clone<T>(T value)
        {
            return Deserialize<T>(Serialize(value));
        }
    }
}
