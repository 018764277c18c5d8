/*
 * Base for effects that subclasses show and hide, holding a root object.
 */
using UnityEngine;

namespace Fencing
{
	public abstract class BaseVFX : MonoBehaviour
	{
		[SerializeField] protected GameObject _root;

		public abstract void Show();
		public abstract void Hide();

	}
}
