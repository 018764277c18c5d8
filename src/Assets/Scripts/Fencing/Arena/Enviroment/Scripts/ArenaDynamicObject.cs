/*
 * Base class for arena props that react to the flow of a battle. Every hook is an empty virtual,
 * so a subclass overrides only the moments it cares about.
 */
using UnityEngine;

namespace Fencing
{
    public abstract class ArenaDynamicObject : MonoBehaviour
    {
        public virtual void OnBattlePrepare()
        {
        }

        public virtual void OnRoundPrepare()
        {
        }

        public virtual void OnRoundStarted()
        {
        }

        public virtual void OnPlayerHit(int hits)
        {
        }

        public virtual void OnOpponentHit(int hits)
        {
        }

        public virtual void OnBattleEnd()
        {
        }

        public virtual void OnRoundFinish()
        {
        }
    }
}
