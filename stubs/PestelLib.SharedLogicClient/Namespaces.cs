// Stand-in for the maker's framework (PestelLib.SharedLogicClient): sub-namespaces the game's files import, holding nothing they use.
namespace PestelLib.SharedLogicClient.SharedLogicExtensions
{
    internal static class NamespaceMarker
    {
    }
}

namespace PestelLib.SharedLogicClient.Utils
{
    internal static class NamespaceMarker
    {
    }
}
