// Stand-in for the Unity engine (colliders): there is no physics scene, so a collider's own raycast hits nothing.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }

    public class MeshCollider : Collider
    {
    }
}
