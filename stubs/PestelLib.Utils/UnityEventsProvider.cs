// Stand-in for the maker's framework (PestelLib.Utils.UnityEventsProvider): a component the game registers as a singleton; nothing here listens to the application's messages.
using UnityEngine;

namespace PestelLib.Utils
{
    public class UnityEventsProvider : MonoBehaviour
    {
    }
}
