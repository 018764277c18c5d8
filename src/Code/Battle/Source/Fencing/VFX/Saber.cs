/*
 * Detects whether a saber blade crossed any collider on the chosen layers by raycasting along the
 * blade segment. CheckIntersection samples blade positions from SaberHistory between the previous
 * check and now, so fast swings between frames are not missed. The first hit since Reset sets
 * IntersectionPoint and ColliderForward. Colliders under the saber's own root are ignored. A hit
 * keeps IsIntersection true until Reset.
 */
using System.Collections.Generic;
using System.Linq;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    struct RaycastData
    {
        public readonly Vector3 Start;
        public readonly Vector3 End;
        public readonly float Length;
        public readonly bool Intersect;

        public RaycastData(Vector3 start, Vector3 end, bool intersect)
        {
            this.Start = start;
            this.End = end;
            this.Length = Vector3.Distance(start, end);
            this.Intersect = intersect;
        }
        /// <summary>
        /// t is clamped to 0..1, and the result is always marked as not intersecting.
        /// </summary>
        public static RaycastData Lerp(RaycastData from, RaycastData to, float t)
        {
            t = Mathf.Clamp01(t);
            return new RaycastData(Vector3.Lerp(@from.Start, to.Start, t), Vector3.Lerp(@from.End, to.End, t), false);
        }
    }

    public class Saber : MonoBehaviour
    {
        [SerializeField] private SaberHistory _saberHistory;
        [SerializeField] private Transform _tip;
        [SerializeField] private LayerMask _layers;

        public bool IsIntersection { get; private set; }
        public bool IsShapeChangingAllowed;

        public RaycastHit HitInfo => _hitInfo;

        public Vector3 IntersectionPoint { get; private set; }
        public Vector3 ColliderForward { get; private set; }
        public Vector3 EndPoint => _tip.position;
        /// <summary>
        /// The blade start lies 0.3 units beyond this transform, on the side away from the tip.
        /// </summary>
        public Vector3 StartPoint => transform.position + (transform.position - _tip.position).normalized * .3f;

        public Quaternion Rotation => _tip.rotation;

        private SaberHistoryRecord _lastData;
        private const float MaxAngle = 15f;
        private RaycastHit _hitInfo;
        private readonly List<RaycastData> _history = new List<RaycastData>();
        private bool _newHit = true;


        public void Reset()
        {
            _newHit = true;
            IsIntersection = false;
            _lastData = null;
            _history.Clear();
        }

        public void CheckIntersection(float timestamp)
        {
            _hitInfo = new RaycastHit();

            // Interpolation
            if (_lastData != null)
            {
                float angle = Quaternion.Angle(_lastData.Rotation, Rotation);
                // One sample is taken per 15 degrees of turn since the last check. A 50 degree
                // turn gives 3 steps and samples at t = 1/3 and 2/3; under 22.5 degrees no
                // intermediate sample is taken.
                int steps = Mathf.RoundToInt(angle / MaxAngle);
                for (int i = 1; i < steps; i++)
                {
                    float t = (1f / steps) * i;
                    float delta = Mathf.Lerp(_lastData.Timestamp, Time.time, t);
                    SaberHistoryRecord record = _saberHistory.Interpolate(delta);

                    if (Raycast(record.StartPoint, record.EndPoint, out _hitInfo))
                    {
                        IsIntersection = true;
                        break;
                    }
                }
            }

            _lastData = _saberHistory.Interpolate(timestamp);
            // Once true, IsIntersection stays true until Reset. The raycast is then skipped,
            // leaving _hitInfo as the loop set it or empty.
            IsIntersection = IsIntersection || Raycast(_lastData.StartPoint, _lastData.EndPoint, out _hitInfo);

            if (IsIntersection)
            {
                // Only the first hit after a miss or Reset records the point and the struck
                // collider's forward.
                if (this._newHit)
                {
                    this._newHit = false;
                    IntersectionPoint = _hitInfo.point;
                    ColliderForward = _hitInfo.collider.transform.forward;
                }
            }
            else
            {
                this._newHit = true;
            }

            ShowHistory();
        }

        private void ShowHistory()
        {
            foreach (var d in _history)
            {
            }
        }

        private bool Raycast(Vector3 fromWithOffset, Vector3 end, out RaycastHit closestHit)
        {
            float closestHitDistance = float.MaxValue;
            closestHit = new RaycastHit();
            // The ray runs from start toward end, but its reach is the saber's current Length, not
            // the distance between the given points.
            var hits = Physics.RaycastAll(fromWithOffset, (end - fromWithOffset).normalized, Length, _layers);

            List<RaycastHit> buffer = new List<RaycastHit>();
            foreach (var hit in hits)
            {
                // Hits on colliders sharing this saber's root hierarchy are discarded, and the
                // rest are sorted so the nearest wins.
                if (hit.collider.transform.root != transform.root)
                {
                    buffer.Add(hit);
                }
            }

            RaycastHit[] sortedHits = buffer.OrderBy(h => h.distance).ToArray();
            
            if (sortedHits.Length > 0)
            {
                RaycastHit hit = sortedHits[0];
                _history.Add(new RaycastData(fromWithOffset, end, true));

                float hitDistance = Vector3.Distance(hit.point, fromWithOffset);

                if (hitDistance < closestHitDistance)
                {
                    closestHitDistance = hitDistance;
                    closestHit = hit;
                }
            }
            else
            {
                _history.Add(new RaycastData(fromWithOffset, end, false));
            }

            // Returns true when any hit was kept. Every call also appends the segment to _history.
            return !Mathf.Approximately(closestHitDistance, float.MaxValue);
        }

        public float Length => (EndPoint - StartPoint).magnitude;
    }
}
