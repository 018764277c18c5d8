/*
 * Scatters this UI rectangle's children onto random cells of a grid sized by the first child, and
 * tries to give each child a cell of its own. It can be run from the component's context menu.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fencing
{
    public class RandomAligner : MonoBehaviour
    {
        [ContextMenu("Realign")]
        public void Realign()
        {
            var rt = GetComponent<RectTransform>();
            var rect = rt.rect;
            if (transform.childCount == 0)
            {
                return;
            }

            var itemrt = transform.GetChild(0).GetComponent<RectTransform>();
            var itemRect = itemrt.rect;
            
            // Both the column count and the row count are rounded, then halved. For example, a
            // rect 400 wide with items 100 wide gives 4/2 = 2. The integer Random.Range excludes
            // its maximum, so the columns are -2..1 and the x values are -200, -100, 0 or 100.
            int halfTotalCount = Mathf.RoundToInt(rect.width / itemRect.width)/2;
            int halfTotalHeight = Mathf.RoundToInt(rect.height / itemRect.height)/2;
            int cellCount = Mathf.Max(1, halfTotalCount * 2) * Mathf.Max(1, halfTotalHeight * 2);

            var otherPos = new List<Vector3>();
            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i);
                var pos = new Vector3();
                do
                {
                    pos = new Vector3(Mathf.RoundToInt(Random.Range(-halfTotalCount, halfTotalCount) * itemRect.width), Mathf.RoundToInt(Random.Range(-halfTotalHeight, halfTotalHeight) * itemRect.height), 0);
                } while (otherPos.Contains(pos) && otherPos.Count < cellCount);
                otherPos.Add(pos);
                child.localPosition = pos;
            }
        }
    }
}
