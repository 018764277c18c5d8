// Stand-in for the maker's libraries: namespaces the files import without using a type from them.
namespace SM.Core.Preferences
{
    public static class PreferencesNamespace
    {
    }
}

namespace PestelLib.UtilsLib
{
    public static class UtilsLibNamespace
    {
    }
}

namespace PestelLib.Utils.ClientConfig
{
    public static class ClientConfigNamespace
    {
    }
}

namespace PestelLib.SharedConfig
{
    public static class SharedConfigNamespace
    {
    }
}

namespace SM.B2
{
    public static class B2Namespace
    {
    }
}

namespace SM.Gamepad
{
    public static class GamepadNamespace
    {
    }
}
