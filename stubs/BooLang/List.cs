// Stand-in for Boo's runtime list (Boo.Lang.List<T>), which a game file takes instead of the .NET one: the .NET list.
namespace Boo.Lang
{
    public class List<T> : System.Collections.Generic.List<T>
    {
    }
}
