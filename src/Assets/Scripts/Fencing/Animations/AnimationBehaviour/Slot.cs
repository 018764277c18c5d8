/*
 * On Start, snaps every direct child that is not in the ignore list to this transform's local
 * origin with no rotation. Grandchildren and children added later are not touched.
 */
using System.Linq;
using UnityEngine;

namespace Fencing
{
    public class Slot : MonoBehaviour
    {
        [SerializeField]
        private Transform[] _ignoreList;

        private void Start()
        {
            for (var i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i);
                if (_ignoreList.Contains(child))
                    continue;

                child.transform.localPosition = Vector3.zero;
                child.transform.localRotation = Quaternion.identity;
            }
        }
    }
}
