/*
 * Serializable input record holding a frame, an order, an event type and an action slot.
 */
using UnityEngine;
using S;

namespace Fencing {
	[System.Serializable]
	public class InputEvent {
		public int Frame;
		public int Order;

		public InputEventType EventType;
		public S.BattleActionSlot Slot;
	}
}
