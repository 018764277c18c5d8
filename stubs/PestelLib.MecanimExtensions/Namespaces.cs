// Stand-in for the maker's framework: namespaces the files import without using a type from them.
namespace PestelLib.MecanimExtensions
{
    public static class MecanimExtensionsNamespace
    {
    }
}

namespace PestelLib.Utils.Scripts.MecanimTransitionStorage
{
    public static class MecanimTransitionStorageNamespace
    {
    }
}
