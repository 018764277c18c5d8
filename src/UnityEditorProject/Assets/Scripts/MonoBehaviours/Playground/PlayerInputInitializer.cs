/*
 * Chooses the input source for a sportsman when it starts. An AI-driven sportsman gets an AIInput.
 * Any other sportsman gets a keyboard PlayerInput, whose key prefix depends on the object's tag.
 * The new component is then added to the composite input.
 */
using UnityDI;

namespace Fencing
{
    public class PlayerInputInitializer : InitableMonoBehaviour
    {
        [Dependency]
        private CompositeInput _compositeInput;

        [Dependency]
        private Sportsman _sportsman;

        private AISportsman _aiSportsman;

        protected override void SafeStart()
        {
            _aiSportsman = GetComponent<AISportsman>();
            if (_aiSportsman != null && _aiSportsman.IsAiDriven)
            {
                AIInput ai = gameObject.AddComponent<AIInput>();
                _compositeInput.AddInput(ai);
            }
            else
            {
                PlayerInput player = gameObject.AddComponent<PlayerInput>();
                // The prefix is set right after AddComponent, before the new component's Start
                // builds its input names. The tag "Player" gives "P1", and any other tag gives
                // "P2".
                player.KeyPrefix = gameObject.tag == "Player" ? "P1" : "P2";
                _compositeInput.AddInput(player);
            }
        }
    }
}
