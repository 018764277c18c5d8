// Stand-in for the maker's framework (FilteredLogger): the Unity log filter the Initializer keeps; the files call none of its members, so it has none.
namespace DeadlyFast.SM.Core.UnityScripts
{
    public class FilteredLogger
    {
    }
}
