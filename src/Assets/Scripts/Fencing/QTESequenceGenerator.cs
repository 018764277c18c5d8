/*
 * Builds the quick-time lanes for a round and relays their state changes. Init injects the speed
 * preset and takes the action prefab's width as the unit of distance. It then fills the attack and
 * defence lanes with randomly typed elements spaced by random delays. Move and CheckActiveElement
 * forward to the lanes, routing inputs by element type.
 */
using System;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class QTESequenceGenerator : MonoBehaviour
    {
        public event Action<QTESequenceElementState, QTESequenceElementType> OnActionStateChanged =
            (s, t) => {};

        [SerializeField] private GameObject _actionPrefab;
        [SerializeField] private float _initialActionOffset;
        [SerializeField] private QTESequence _attackSequence;
        [SerializeField] private QTESequence _defenceSequnce;

        [Dependency]
        private BattleActionsSequencePreset _preset;

        private SlideTapRound _round;

        private float _actionMoveStep;

        public void Init(SlideTapRound round)
        {
            ContainerHolder.Container.BuildUp(this);
            // The prefab width converts distances counted in elements into layout units, both for
            // the spacing here and for the speed passed to each lane.
            _actionMoveStep = _actionPrefab.GetComponent<RectTransform>().rect.width;
            _round = round;
            BuildSequence();
        }

        private void BuildSequence()
        {
            _attackSequence.Init();
            _defenceSequnce.Init();

            var startSpeed = _preset.StartSpeed;
            var endSpeed = _preset.EndSpeed;
            var roundLength = _round.RoundTime;
            var acceleration = (endSpeed - startSpeed) / roundLength;
            // Distance covered when speed rises linearly from start to end over the round, which
            // equals the round time times the average speed. With speeds 2 and 4 over 10 seconds,
            // acceleration is 0.2 and path is 10 + 20 = 30 element widths.
            var path = acceleration * (roundLength * roundLength) / 2f + startSpeed * roundLength;

            // предельная широта генерируемой секвенции,
            // начальное смещение не учитывается
            var specimenSize = path * _actionMoveStep;

            var offset = _initialActionOffset;

            while (offset < specimenSize)
            {
                QTESequenceElementType type;
                QTESequence sequence;
                // Each element is an attack or a defence with even odds, and it goes to the lane
                // of its type.
                if (UnityEngine.Random.Range(0f, 1f) < 0.5f)
                {
                    type = QTESequenceElementType.Attack;
                    sequence = _attackSequence;
                }
                else
                {
                    type = QTESequenceElementType.Defence;
                    sequence = _defenceSequnce;
                }
                var element = InstantiateAt(sequence, offset);
                sequence.AddElement(element);
                element.Init(sequence.Checker, type, sequence.MoveDirection);
                // This handler is assigned after Init, so the Await state set there is not
                // forwarded.
                element.OnStateChanged = ActionStateChanged;
                var delay = UnityEngine.Random.Range(
                    _preset.MinDelayBetweenActions,
                    _preset.MaxDelayBetweenActions);
                // Advances by one element width plus a random gap measured in widths; a delay of
                // 0.5 with width 100 puts the next element 150 units further out.
                offset += delay * _actionMoveStep + _actionMoveStep;
            }
        }

        private void ActionStateChanged(QTESequenceElementState state, QTESequenceElementType type)
        {
            OnActionStateChanged(state, type);
        }

        public void Move(float time)
        {
            _attackSequence.Move(time, _actionMoveStep);
            _defenceSequnce.Move(time, _actionMoveStep);
        }

        public bool CheckActiveElement(QTESequenceElementType type)
        {
            if (type == QTESequenceElementType.Attack)
                return _attackSequence.CheckActiveElement(type);
            if (type == QTESequenceElementType.Defence)
                return _defenceSequnce.CheckActiveElement(type);
            return false;
        }

        private QTESequenceElementModel InstantiateAt(QTESequence sequence, float xPos)
        {
            var instance = (GameObject)Instantiate(_actionPrefab);
            var rect = instance.GetComponent<RectTransform>();
            rect.anchorMin = sequence.AnchorReference.anchorMin;
            rect.anchorMax = sequence.AnchorReference.anchorMax;
            rect.pivot = sequence.AnchorReference.pivot;
            rect.SetParent(sequence.RectTransform, false);
            var pos = rect.anchoredPosition;
            // Left-moving lanes place elements at positive x and right-moving lanes at negative x,
            // so both move toward x = 0.
            pos.x = sequence.MoveDirection == QTESequenceDirection.Left ? xPos : -xPos;
            rect.anchoredPosition = pos;
            rect.localScale = Vector3.one;
            rect.localRotation = Quaternion.identity;
            var model = instance.GetComponent<QTESequenceElementModel>();
            return model;
        }
    }
}
