/*
 * Places a marker at a signed distance along a target's forward axis and fades its mesh renderers
 * by tweening each material's "_Transparency" float. It raises events as the target enters or
 * leaves the marker. Init must run before Update or Distance, because both read the stored target.
 * Init and every enter, exit or arrow flip report GetTargetSide through OnTargetSideChanged.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Fencing
{
	public class Landmark : MonoBehaviour
	{
		[SerializeField] private Transform _arrows;
		[SerializeField] private Transform _pointer;
		/// <summary>
		/// Each renderer's starting "_Transparency", read once in Awake. Show tweens back to these
		/// values, so any renderer Show touches must be in this map.
		/// </summary>
		private Dictionary<Renderer, float> _defaultTransparency = new Dictionary<Renderer, float>();
		private List<Tweener> _tweeners = new List<Tweener>();

		private Transform _target;
		private MeshRenderer[] _renderers;
		private bool _isTargetInside;
		public event Action OnLandmarkEnter = () => { };
		public event Action OnLandmarkExit = () => { };
		public event Action<int> OnTargetSideChanged = d => { };

		private void Awake()
		{
			_renderers = GetComponentsInChildren<MeshRenderer>();
			foreach (Renderer ownerRenderer in _renderers)
			{
				_defaultTransparency.Add(ownerRenderer, ownerRenderer.material.GetFloat("_Transparency"));
			}
		}

		private void OnDestroy()
		{
			ResetTweens();
		}

		public float Distance => Vector3.Distance(transform.position, _target.position);

		public void Init(Transform target, Transform parent, float distance)
		{
			_target = target;
			if (parent != null)
			{
				transform.parent = parent;
			}
			
			// A negative distance puts the marker behind the target; for example, distance -2 sits
			// 2 units opposite target.forward, and the arrows are then turned 180 degrees to
			// match.
			transform.position = _target.position + (_target.forward * distance);
			
			_arrows.localPosition = Vector3.zero;
			_arrows.rotation = _target.rotation;
			if (distance < 0f)
			{
				_arrows.Rotate(Vector3.up, 180f);
			}
			Show(false);
			TargetSideChanded();
		}

		/// <summary>
		/// Returns 0 while the target is inside. Otherwise it returns 1 when the target faces the
		/// way the arrows point and -1 when it faces away, by the sign of their dot product.
		/// </summary>
		public int GetTargetSide()
		{
			if (_isTargetInside)
			{
				return 0;
			}
			
			float angle = Vector3.Dot(_arrows.forward, _target.forward);
			var mSide = angle < 0f ? -1 : 1;
			return (mSide);
		}

		void Update()
		{
			// Separate enter (under 0.35) and exit (over 0.4) thresholds keep the state from
			// flickering near the edge. On entering, only the arrows and pointer fade out.
			if (Distance < 0.35f && !_isTargetInside)
			{
				Hide(false, true);
				OnLandmarkEnter.Invoke();
				_isTargetInside = true;
				TargetSideChanded();
			}
			else if (Distance > 0.4f && _isTargetInside)
			{
				Show(true);
				OnLandmarkExit.Invoke();
				_isTargetInside = false;
				TargetSideChanded();
			}
			if (!_isTargetInside)
			{
				var dir = transform.position - _target.position;
				float dt = Vector3.Dot(_arrows.forward, dir);
				// A negative dot means the arrows point back toward the target, so they are
				// flipped to keep pointing from target to marker.
				if (dt < 0f)
				{
					_arrows.Rotate(Vector3.up, 180f);
					TargetSideChanded();
				}
			}
		}

		private void TargetSideChanded()
		{
			OnTargetSideChanged(GetTargetSide());
		}

		public void Show(bool isOnlyArrows = false)
		{
			ResetTweens();
			MeshRenderer[] renderers = null;
			if (isOnlyArrows)
			{
				renderers = new[]
				{
					_arrows.GetComponentInChildren<MeshRenderer>(),
					_pointer.GetComponent<MeshRenderer>()
				};
			}
			else
			{
				renderers = _renderers;
			}

			for (int i = 0; i < renderers.Length; i++)
			{
				Material[] objectMaterials = renderers[i].materials;
				for (int j = 0; j < objectMaterials.Length; j++)
				{
					Material mat = objectMaterials[j];
					mat.SetFloat("_Transparency", 0f);
					// mat is declared inside the loop, so each tween captures its own material.
					// The value is zeroed first, then after a 0.5 s delay it rises over 0.5 s to
					// its recorded default.
					var t = DOTween.To(() => mat.GetFloat("_Transparency"), v =>
					{
						mat.SetFloat("_Transparency", v);
					}, _defaultTransparency[renderers[i]], 0.5f).SetDelay(0.5f);
					_tweeners.Add(t);
				}
			}
		}

		public void Hide(bool isDestroy, bool isOnlyArrows = false)
		{
			ResetTweens();
			// isDestroy disables the component at once so Update stops raising events, and the
			// object is destroyed when a fade to 0 completes.
			if (isDestroy)
			{
				enabled = false;
			}
			
			MeshRenderer[] renderers = null;
			if (isOnlyArrows)
			{
				renderers = new[]
				{
					_arrows.GetComponentInChildren<MeshRenderer>(),
					_pointer.GetComponent<MeshRenderer>()
				};
			}
			else
			{
				renderers = _renderers;
			}

			for (int i = 0; i < renderers.Length; i++)
			{
				Material[] objectMaterials = renderers[i].materials;
				for (int j = 0; j < objectMaterials.Length; j++)
				{
					Material mat = objectMaterials[j];
					var t = DOTween.To(() => mat.GetFloat("_Transparency"), v =>
					{
						mat.SetFloat("_Transparency", v);
					}, 0f, 0.5f).OnComplete(() =>
					{
						if (isDestroy)
						{
							Destroy(gameObject);
						}
					});
					_tweeners.Add(t);
				}
			}
		}
		
		private void ResetTweens()
		{
			for (int i = 0; i < _tweeners.Count; i++)
			{
				_tweeners[i].Kill();
			}
		}
	}
}
