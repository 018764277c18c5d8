/*
 * Holds evasion and piercing bonus values as two public floats with no behaviour.
 */
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Entity;
using PestelLib.SharedLogic.Utils;
using PestelLib.SharedLogicClient;
using S;
namespace Fencing
{
    public class ItemBonus
    {
        public float EvasionBonus;
        public float PiercingBonus;

    }
}
