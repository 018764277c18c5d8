/*
 * One lane of quick-time elements moving toward a shared check area. Init must run before
 * AddElement or Move, because it injects the speed preset and creates the element list. Move
 * advances every element by a speed interpolated between the preset's start and end speeds, then
 * lets the check area update its highlight. CheckActiveElement resolves a player input against the
 * lane.
 */
using System;
using System.Collections.Generic;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class QTESequence : MonoBehaviour
    {
        [SerializeField] private QTECheckArea _checker;
        [SerializeField] private RectTransform _anchorReference;
        [SerializeField] private QTESequenceDirection _moveDirection;

        [Dependency]
        private BattleActionsSequencePreset _preset;

        private List<QTESequenceElementModel> _elements;

        public RectTransform RectTransform { get; private set; }

        public QTECheckArea Checker
        {
            get { return _checker; }
        }

        public RectTransform AnchorReference
        {
            get { return _anchorReference; }
        }

        public QTESequenceDirection MoveDirection
        {
            get { return _moveDirection; }
        }

        private void Awake()
        {
            RectTransform = GetComponent<RectTransform>();
        }

        public void Init()
        {
            ContainerHolder.Container.BuildUp(this);
            _elements = new List<QTESequenceElementModel>();
        }

        public void AddElement(QTESequenceElementModel element)
        {
            _elements.Add(element);
        }

        public void Move(float time, float step)
        {
            for (var i = 0; i < _elements.Count; ++i)
            {
                // Mathf.Lerp clamps time to 0..1. With StartSpeed 2, EndSpeed 4, time 0.5 and step
                // 100, speed is 300, so a 0.02 s frame moves each element 6 units.
                var speed = Mathf.Lerp(_preset.StartSpeed, _preset.EndSpeed, time) * step;
                _elements[i].Move(Time.deltaTime * speed);
            }
            _checker.CheckState(_elements);
        }

        public bool CheckActiveElement(QTESequenceElementType type)
        {
            for (var i = 0; i < _elements.Count; ++i)
            {
                var element = _elements[i];
                if (element.State != QTESequenceElementState.Active)
                    continue;
                if (element.Type == type)
                {
                    // Only the first Active match is resolved.
                    element.Success();
                    return true;
                }
            }
            return false;
        }
    }
}
