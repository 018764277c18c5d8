// Stand-in for the maker's framework (PestelLib.SharedLogicClient.CommandProcessorEventHandler): the game only makes and builds
// it up; the in-process server raises no command errors, so it has nothing to handle.
namespace PestelLib.SharedLogicClient
{
    public class CommandProcessorEventHandler
    {
    }
}
