// The game's shared logic: the interface the command processor runs commands through.
namespace PestelLib.SharedLogicBase
{
    public interface ISharedLogic
    {
        int CommandSerialNumber { get; }

        object Process(object command);
    }
}
