// What a weapon-changing screen gives its preview: the slot the weapon model hangs in and the preview that shows it.
using UnityEngine;

namespace Fencing
{
    public interface IChangeWeaponScreen
    {
        Transform Slot { get; }

        ObjectPreview ObjectPreview { get; }
    }
}
