/*
 * Collects attack rays for in-game debugging. Each AttackMoveRay records a start point, an end
 * point and whether the target was hit. Dispose destroys every GameObject held in _colliderGhosts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fencing.AttackMovesData
{
    public class AttackMoveIngameDebug : IDisposable
    {
        private readonly List<AttackMoveRay> _rayList;

        private List<GameObject> _colliderGhosts;

        public AttackMoveIngameDebug()
        {
            this._rayList = new List<AttackMoveRay>();
            this._colliderGhosts = new List<GameObject>();
        }

        /// <summary>
        /// ToArray copies the list, so each call returns a new snapshot, and changing the returned
        /// array leaves the stored rays unchanged.
        /// </summary>
        public AttackMoveRay[] Rays
        {
            get { return this._rayList.ToArray(); }
        }

        public void StoreColliders(MeshCollider[] colliders)
        {
        }

        public void StoreRay(Vector3 from, Vector3 to, bool isHitted)
        {
            this._rayList.Add(new AttackMoveRay(from, to, isHitted));
        }

        public void Dispose()
        {
            foreach (var colliderGhost in _colliderGhosts)
            {
                UnityEngine.Object.Destroy(colliderGhost);
            }
        }
    }

    /// <summary>
    /// An immutable record of one stored ray: its fields are readonly and set only by the
    /// constructor.
    /// </summary>
    public class AttackMoveRay
    {
        public readonly Vector3 FromPoint;
        public readonly Vector3 ToPoint;
        public readonly bool IsHittedTarget;

        public AttackMoveRay(Vector3 from, Vector3 to, bool isHitted)
        {
            this.FromPoint = from;
            this.ToPoint = to;
            this.IsHittedTarget = isHitted;
        }
    }
}
