/*
 * Replays recorded AI prediction frames in the scene for debugging. Each
 * AIPredictionDebugContainer holds the head and chest hitbox poses of both sportsmen, their weapon
 * rays and their hit flags. Awake injects the visualizer's Opponent and Player dependencies. When
 * IsVisualise changes, the visualizer clones their hitbox objects into visible copies, or destroys
 * those copies again. While it is on, Update poses the copies from the selected Data entry and
 * OnDrawGizmos draws the weapon rays, turning them red on a hit.
 */
using System;
using System.Collections.Generic;
using S;
using UnityDI;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Fencing
{
    /// <summary>
    /// Marked [Serializable] so Unity can serialize and show the entries in the visualizer's Data
    /// list.
    /// </summary>
    [Serializable]
    public class AIPredictionDebugContainer
    {
        public Vector3 PlrHeadPos;
        public Vector3 AIHeadPos;
        public Quaternion PlrHeadRot;
        public Quaternion AIHeadRot;
        public Vector3 PlrChestPos;
        public Vector3 AIChestPos;
        public Quaternion PlrChestRot;
        public Quaternion AIChestRot;

        /// <summary>
        /// Rays are drawn from their origin: the AI ray for 0.9 units along its direction and the
        /// player ray for 1.1 units.
        /// </summary>
        public Ray PlrWeapon;
        public Ray AIWeapon;

        /// <summary>
        /// A set flag switches the gizmo colour from green to red.
        /// </summary>
        public bool IsPlrHit;
        public bool IsAIHit;
    }

    public class AIPredictionDebugVisualizer : MonoBehaviour
    {
        /// <summary>
        /// These fields stay unset until Awake calls BuildUp, which fills them from the named
        /// container registrations "Opponent" and "Player".
        /// </summary>
        [Dependency("Opponent")] private AISportsman _aiSportsman;

        [Dependency("Player")] private Player _player;

        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
        }

        /// <summary>
        /// Needs at least one entry while IsVisualise is on. With an empty list the clamp returns
        /// -1, and Data[-1] throws.
        /// </summary>
        public List<AIPredictionDebugContainer> Data = new List<AIPredictionDebugContainer>();

        public int DebugFrameVisualize;
        public bool IsVisualise;
        /// <summary>
        /// Holds the previous IsVisualise value so that start and stop run once per toggle and not
        /// every frame.
        /// </summary>
        private bool _lastIsVisualize;

        private Transform _aiChestHitBox;
        private Transform _aiHeadHitBox;

        private Transform _plrChestHitBox;
        private Transform _plrHeadHitBox;

        private void OnDestroy()
        {
            CleanUp();
        }

        public void Update()
        {
            if (_lastIsVisualize != IsVisualise)
            {
                _lastIsVisualize = IsVisualise;
                if (IsVisualise)
                    StartVisualization();
                else
                    StopVisualization();
            }

            if (IsVisualise)
            {
                // The clamped index is written back to the public field. For example,
                // DebugFrameVisualize 12 with 10 entries becomes 9.
                this.DebugFrameVisualize = Mathf.Clamp(this.DebugFrameVisualize, 0, Data.Count - 1);
                AIPredictionDebugContainer container = Data[DebugFrameVisualize];
                _aiChestHitBox.position = container.AIChestPos;
                _aiHeadHitBox.position = container.AIHeadPos;
                _plrChestHitBox.position = container.PlrChestPos;
                _plrHeadHitBox.position = container.PlrHeadPos;
                _aiChestHitBox.rotation = container.AIChestRot;
                _aiHeadHitBox.rotation = container.AIHeadRot;
                _plrChestHitBox.rotation = container.PlrChestRot;
                _plrHeadHitBox.rotation = container.PlrHeadRot;
            }
        }

        /// <summary>
        /// Runs in the editor's gizmo pass and reads the same clamped frame as Update.
        /// </summary>
        void OnDrawGizmos()
        {
            if (IsVisualise)
            {
                this.DebugFrameVisualize = Mathf.Clamp(this.DebugFrameVisualize, 0, Data.Count - 1);
                AIPredictionDebugContainer container = Data[DebugFrameVisualize];
                Gizmos.color = Color.green;
                if (container.IsAIHit)
                    Gizmos.color = Color.red;
                Gizmos.DrawLine(container.AIWeapon.origin, container.AIWeapon.GetPoint(0.9f));

                if (container.IsPlrHit)
                    Gizmos.color = Color.red;
                Gizmos.DrawLine(container.PlrWeapon.origin, container.PlrWeapon.GetPoint(1.1f));
            }
        }

        /// <summary>
        /// Each copy is cloned from the live hitbox of its sportsman's BodyConstructor. The clones
        /// are placed later by Update, not here.
        /// </summary>
        private void StartVisualization()
        {
            _aiChestHitBox = CreateCollisionVisual(_aiSportsman.BodyConstructor.ChestHitBox.gameObject);
            _aiHeadHitBox = CreateCollisionVisual(_aiSportsman.BodyConstructor.HeadHitBox.gameObject);
            _plrChestHitBox = CreateCollisionVisual(_player.BodyConstructor.ChestHitBox.gameObject);
            _plrHeadHitBox = CreateCollisionVisual(_player.BodyConstructor.HeadHitBox.gameObject);
        }

        /// <summary>
        /// The clone goes to the "Preview" layer and gets its MeshCollider disabled, so it does not
        /// take part in collisions. A MeshRenderer with the Diffuse shader is added to make it
        /// visible. The origin object must carry a MeshCollider, or GetComponent returns null and
        /// the next line throws.
        /// </summary>
        private Transform CreateCollisionVisual(GameObject origin)
        {
            var instantiated = Object.Instantiate(origin);
            instantiated.layer = LayerMask.NameToLayer("Preview");
            instantiated.GetComponent<MeshCollider>().enabled = false;
            var mr = instantiated.AddComponent<MeshRenderer>();
            mr.material = new Material(Shader.Find("Diffuse"));
            return instantiated.transform;
        }

        private void StopVisualization()
        {
            CleanUp();
        }

        /// <summary>
        /// The checks let this run when visualization never started. Unity's overloaded null check
        /// also treats already destroyed objects as null.
        /// </summary>
        private void CleanUp()
        {
            if (this._aiChestHitBox != null)
                Destroy(this._aiChestHitBox.gameObject);
            if (this._aiHeadHitBox != null)
                Destroy(this._aiHeadHitBox.gameObject);
            if (this._plrChestHitBox != null)
                Destroy(this._plrChestHitBox.gameObject);
            if (this._plrHeadHitBox != null)
                Destroy(this._plrHeadHitBox.gameObject);
        }
    }
}
