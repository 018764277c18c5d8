using UnityEngine;


namespace Fencing
{
	public class SchoolArrowAlign : MonoBehaviour {

		[SerializeField] GameObject _arrowObject;
		public float DepthArrow = 3f;
		
		float _distanceArrow;
		
		public void OnEnable () {
			if(transform.childCount > 0)
				AlignArrows();
		}

		void AlignArrows()
		{
			var startChild = transform.GetChild(0);
			var endChild = transform.GetChild(transform.childCount-1);
			_distanceArrow = endChild.transform.localPosition.x - startChild.transform.localPosition.x;
			var rectArrow = _arrowObject.transform.GetComponent<RectTransform>();
			rectArrow.sizeDelta = new Vector2(_distanceArrow, DepthArrow);
		}
	}
}
