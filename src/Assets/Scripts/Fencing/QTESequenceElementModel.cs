/*
 * Drives one quick-time element through its states as it slides toward the check area. Await turns
 * Active when the element enters the area, and Active turns Failed when it leaves without a hit;
 * Success comes from outside through Success(). Each state change updates the view, and after
 * Success or Failed the element is hidden half a second later. Every change also raises
 * OnStateChanged with the element's type. Init must be called before Move or Update, since it
 * fetches the components those use.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Fencing
{
    [RequireComponent(typeof(QTESequenceElementView))]
    public class QTESequenceElementModel : MonoBehaviour
    {
        /// <summary>
        /// This is a public field rather than an event, so assigning to it replaces the empty
        /// default handler instead of adding to it.
        /// </summary>
        public Action<QTESequenceElementState, QTESequenceElementType> OnStateChanged =
            (s, t) => {};

        private QTECheckArea _checker;
        private QTESequenceElementView _view;
        private QTESequenceElementType _type;
        private QTESequenceElementState _state;
        private QTESequenceDirection _moveDirection;

        private RectTransform _rectTransform;
        private float _width;

        public QTESequenceElementType Type
        {
            get { return _type; }
        }

        public QTESequenceElementState State
        {
            get { return _state; }
            private set
            {
                _state = value;
                switch (_state)
                {
                    case QTESequenceElementState.Active:
                        _view.Active();
                        break;
                    case QTESequenceElementState.Failed:
                        _view.Fail();
                        Hide();
                        break;
                    case QTESequenceElementState.Success:
                        _view.Success();
                        Hide();
                        break;
                }
                // Raised on every assignment, including the Await state set during Init.
                OnStateChanged(value, _type);
            }
        }

        public QTESequenceDirection MoveDirection
        {
            get { return _moveDirection; }
        }

        public void Init(QTECheckArea checker, QTESequenceElementType type, QTESequenceDirection direction)
        {
            _view = GetComponent<QTESequenceElementView>();
            _rectTransform = GetComponent<RectTransform>();
            _checker = checker;
            _type = type;
            _moveDirection = direction;
            _width = _rectTransform.rect.width;
            _view.Init(type == QTESequenceElementType.Attack);
            State = QTESequenceElementState.Await;

            // Elements placed more than one screen width from the anchor start hidden; Move shows
            // them again once they come within that distance.
            if (Mathf.Abs(_rectTransform.anchoredPosition.x) > Screen.width)
            {
                gameObject.SetActive(false);
            }
        }

        public void Move(float dist)
        {
            // An element within half its width of x = 0 stops moving. That position is outside the
            // check area, so an Active element there becomes Failed on its next Update.
            if (Mathf.Abs(_rectTransform.anchoredPosition.x) <= _width / 2f)
                return;
            if (_moveDirection == QTESequenceDirection.Left)
            {
                dist = -dist;
            }
            var pos = _rectTransform.localPosition;
            pos.x += dist;
            _rectTransform.localPosition = pos;
            // Only Await elements are shown again, so an element that is already resolved and
            // hidden stays hidden. Unity gives hidden elements no Update, but their sequence still
            // calls Move on them.
            if (Mathf.Abs(_rectTransform.anchoredPosition.x) <= Screen.width
                && !gameObject.activeSelf
                && _state == QTESequenceElementState.Await)
            {
                gameObject.SetActive(true);
            }
        }

        public void Success()
        {
            State = QTESequenceElementState.Success;
        }

        public void Fail()
        {
            State = QTESequenceElementState.Failed;
        }

        private bool IsActive()
        {
            return _checker.IsElementInside(_rectTransform);
        }

        private void Hide()
        {
            StartCoroutine(ProcessHide());
        }

        private IEnumerator ProcessHide()
        {
            yield return new WaitForSeconds(0.5f);
            gameObject.SetActive(false);
        }

        private void Update()
        {
            switch (State)
            {
                case QTESequenceElementState.Await:
                    if (IsActive())
                    {
                        State = QTESequenceElementState.Active;
                    }
                    break;
                case QTESequenceElementState.Active:
                    if (!IsActive())
                    {
                        State = QTESequenceElementState.Failed;
                    }
                    break;
            }
        }

    }
}
