// The game's shared logic: namespaces the game's files import that hold no other shared-logic type (a marker so that the imports resolve).
namespace CommonMessages
{
    internal static class NamespaceMarker
    {
    }
}

namespace GameDefinitions
{
    internal static class NamespaceMarker
    {
    }
}

namespace PestelLib.SharedLogic.Collections
{
    internal static class NamespaceMarker
    {
    }
}

namespace PestelLib.SharedLogic.Core
{
    internal static class NamespaceMarker
    {
    }
}

namespace PestelLib.SharedLogic.HelpEntity
{
    internal static class NamespaceMarker
    {
    }
}

namespace PestelLib.SharedLogic.ItemCardEffects
{
    internal static class NamespaceMarker
    {
    }
}

namespace PestelLib.SharedLogic.Logic
{
    internal static class NamespaceMarker
    {
    }
}

namespace PestelLib.SharedLogic.Model
{
    internal static class NamespaceMarker
    {
    }
}

namespace PestelLib.SharedLogic.Resources
{
    internal static class NamespaceMarker
    {
    }
}

namespace PestelLib.SharedLogic.Serialization
{
    internal static class NamespaceMarker
    {
    }
}

namespace PestelLib.SharedLogic.StatCalculation
{
    internal static class NamespaceMarker
    {
    }
}

namespace S.Commands
{
    internal static class NamespaceMarker
    {
    }
}

namespace S.FencingCommands
{
    internal static class NamespaceMarker
    {
    }
}

namespace S.Provider
{
    internal static class NamespaceMarker
    {
    }
}

namespace SharedLogic.SportsmanLogic
{
    internal static class NamespaceMarker
    {
    }
}
