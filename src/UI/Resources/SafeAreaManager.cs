/*
 * Fits UI RectTransforms to the screen's safe area. The anchor methods turn the safe area from
 * pixels into 0 to 1 screen fractions by dividing by the screen width and height, then clamp or
 * shift the anchors. HandlePoint instead moves anchored positions by pixel insets. HandlePoint
 * uses the screen width and safe area saved in Awake, while the other members read Screen.safeArea
 * again on each call.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace Fencing
{
    public class SafeAreaManager : MonoBehaviour
    {
		private int _width;
		private int _height;
		
		private Rect _safeArea;
	
		[UsedImplicitly]
		private void Awake()
        {
			// These saved values are read only by HandlePoint, and they do not follow later screen
			// changes.
			_width = Screen.width;
			_height = Screen.height;
			_safeArea = SafeArea;
			Debug.LogWarning(string.Format("Safe Area set to {0}", _safeArea.ToString()));
		}
		
        public void HandleArea(RectTransform rectTransform)
        {
			Rect safeArea = SafeArea;

			Vector2 minAnchor = safeArea.position;
			Vector2 maxAnchor = safeArea.position + safeArea.size;

			// Example: on a 1000 by 500 screen with a safe area at x 40 and width 920, minAnchor.x
			// is 0.04 and maxAnchor.x is 0.96.
			minAnchor.x /= Screen.width;
			minAnchor.y /= Screen.height;
			maxAnchor.x /= Screen.width;
			maxAnchor.y /= Screen.height;

			// Clamping keeps the existing anchors inside the safe fractions: in the example above,
			// an anchorMin.x of 0 becomes 0.04, while 0.5 stays 0.5.
			rectTransform.anchorMin = new Vector2(Mathf.Clamp(rectTransform.anchorMin.x, minAnchor.x, maxAnchor.x), Mathf.Clamp(rectTransform.anchorMin.y, minAnchor.y, maxAnchor.y));
			rectTransform.anchorMax = new Vector2(Mathf.Clamp(rectTransform.anchorMax.x, minAnchor.x, maxAnchor.x), Mathf.Clamp(rectTransform.anchorMax.y, minAnchor.y, maxAnchor.y));

			// Keeps the last handled rect so other code can read it.
			SafeAreaRectTransform = rectTransform;
		}

        public void HandlePoint(RectTransform rectTransform, PointEdge edge)
        {
            int pointX;
            switch (edge)
            {
                case PointEdge.Left:
                    // Left edge: shifts the point right by the left inset in pixels, for example
                    // 40.
                    pointX = (int)_safeArea.xMin;
                    rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x + pointX, rectTransform.anchoredPosition.y);
                    break;
                case PointEdge.Right:
                    // The right inset is the saved screen width minus the safe area's right edge,
                    // for example 1000 - 960 = 40, which shifts the point left by 40.
                    pointX = _width - (int)_safeArea.xMax;
                    rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x - pointX, rectTransform.anchoredPosition.y);
                    break;
                default:
                    throw new Exception("Invalid edge " + edge);
            }
        }

        public void HandleSize(RectTransform rectTransform, Operation operation)
        {
			Rect safeArea = SafeArea;

			Vector2 minAnchor = safeArea.position;
			Vector2 maxAnchor = safeArea.position + safeArea.size;

			minAnchor.x /= Screen.width;
			minAnchor.y /= Screen.height;
			maxAnchor.x /= Screen.width;
			maxAnchor.y /= Screen.height;

			// Unlike HandleArea, these operations add or remove one side's inset fraction instead
			// of clamping: with minAnchor.x at 0.04, AddToLeftSide moves an anchorMin.x of 0.1 to
			// 0.06.
			switch (operation)
            {
                case Operation.AddToLeftSide:
                    rectTransform.anchorMin = new Vector2(rectTransform.anchorMin.x - minAnchor.x, rectTransform.anchorMin.y);
                    break;
                case Operation.AddToRightSide:
                    // The right inset fraction is 1 minus maxAnchor.x, for example 1 - 0.96 =
                    // 0.04.
                    rectTransform.anchorMax = new Vector2(rectTransform.anchorMax.x + (1f - maxAnchor.x), rectTransform.anchorMax.y);
                    break;
                case Operation.SubstractFromLeftSide:
                    rectTransform.anchorMin = new Vector2(rectTransform.anchorMin.x + minAnchor.x, rectTransform.anchorMin.y);
                    break;
                case Operation.SubstractFromRightSide:
                    rectTransform.anchorMax = new Vector2(rectTransform.anchorMax.x - (1f - maxAnchor.x), rectTransform.anchorMax.y);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("operation", operation, null);
            }
        }

        /// <summary>
        /// Returns the same normalised min and max corners that HandleArea computes, as a pair.
        /// </summary>
        public Tuple<Vector2, Vector2> MinMaxRecalculatedSafeAreaValues
        {
            get
            {
                var minAnchorValue = SafeArea.position;
                var maxAnchorValue = SafeArea.position + SafeArea.size;

                minAnchorValue.x /= Screen.width;
                minAnchorValue.y /= Screen.height;
                maxAnchorValue.x /= Screen.width;
                maxAnchorValue.y /= Screen.height;

                return new Tuple<Vector2, Vector2>(minAnchorValue, maxAnchorValue);
            }
        }
        
		public Rect SafeArea
        {
            get
            {
                var safeArea = Screen.safeArea;

                return safeArea;
            }
        }

		public RectTransform SafeAreaRectTransform { get; set; }
    }
}
