using UnityEngine;

namespace Fencing
{
	/// <summary>
	///     Class for calculating double tping.
	/// </summary>
	public class DoubleTap
	{
		private float _pressTimestamp;
		private float _doubleClickDelay = 0.2f;

		private float TimeSinceLastPress
		{
			get { return Time.realtimeSinceStartup - _pressTimestamp; }
		}

		/// <summary>
		///     Return true if double press, false if simple press.
		/// </summary>
		public bool OnPress()
		{
			// A press within 0.2 s of the previous one counts as a double. Both branches restamp,
			// so a third quick press also counts as a double.
			if (TimeSinceLastPress < _doubleClickDelay)
			{
				_pressTimestamp = Time.realtimeSinceStartup;
				return true;
			}
			_pressTimestamp = Time.realtimeSinceStartup;
			return false;
		}
	}
}
