/*
 * Serializable list of recorded input events, kept in the order they were added.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Fencing {
	[System.Serializable]
	public class InputHistory {

		public List<InputEvent> Events = new List<InputEvent>();
	}
}
