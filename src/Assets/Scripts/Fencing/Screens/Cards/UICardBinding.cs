// Puts the card view (from its prefab) into a card container; Init makes it on first need.
using UnityEngine;

namespace Fencing
{
    public class UICardBinding : MonoBehaviour
    {
        [SerializeField] private GameObject _cardPrefab;

        public GameObject CardRoot { get; private set; }

        public void Init()
        {
            if (CardRoot != null)
            {
                return;
            }
            CardRoot = _cardPrefab != null ? Instantiate(_cardPrefab, transform, false) : gameObject;
            CardRoot.SetActive(true);
        }
    }
}
