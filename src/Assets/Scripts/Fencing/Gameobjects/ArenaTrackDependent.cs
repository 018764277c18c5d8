/*
 * Groups components and GameObjects that are switched together for one arena track. SetEnabled
 * applies the same flag to all of them, and the track id and Invert flag are exposed so the caller
 * can decide which flag to pass.
 */
using UnityEngine;

namespace Fencing {
    public class ArenaTrackDependent : MonoBehaviour
    {
        [SerializeField]
        private S.ArenaTrackId _arenaTrackId;

        [SerializeField] 
        protected Behaviour[] _components;

        [SerializeField] 
        protected GameObject[] _gameObjects;

        [SerializeField]
        private bool _invert;

        public bool Invert => _invert;
        public S.ArenaTrackId TrackId => _arenaTrackId;

        public void SetEnabled(bool isEnabled)
        {
            foreach (var component in _components)
            {
                component.enabled = isEnabled;
            }

            foreach (var go in _gameObjects)
            {
                go.SetActive(isEnabled);
            }
        }
    }
}
