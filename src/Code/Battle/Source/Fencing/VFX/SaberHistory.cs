/*
 * Records the saber's start point, end point, rotation and time in each LateUpdate during a fight.
 * It keeps the 5 newest records newest-first and recycles dropped ones through a pool. Interpolate
 * rebuilds blade endpoints for any moment from those records for Saber's sub-frame hit checks.
 * Start must inject dependencies before LateUpdate reads the fight state.
 */
using System.Linq;
using UnityDI;
using PestelLib.Log;
using UnityEngine;
using System.Collections.Generic;


namespace Fencing
{
	[System.Serializable]
	public class SaberHistoryRecord
	{
		public Vector3 StartPoint;
		public Vector3 EndPoint;
		public Quaternion Rotation;
		public float Timestamp;
	}

	public class SaberHistory : MonoBehaviour
	{
		[SerializeField] private Saber _saber;

		private int _historySize = 5;
		List<SaberHistoryRecord> _history = new List<SaberHistoryRecord>();
		private List<SaberHistoryRecord> _pool = new List<SaberHistoryRecord>(10);

		[Dependency] private GameBBMediator _gameBbMediator;

		void Start()
		{
			ContainerHolder.Container.BuildUp(this);
			for (int i = 0; i < 10; i++)
			{
				_pool.Add(new SaberHistoryRecord());
			}
		}

		private SaberHistoryRecord GetFromPool()
		{
			if (_pool.Count > 0)
			{
				var pooledRecord = _pool[_pool.Count - 1];
				_pool.RemoveAt(_pool.Count - 1);
				return pooledRecord;
			}

			return new SaberHistoryRecord();
		}

		private void StoreToPool(SaberHistoryRecord record)
		{
			_pool.Add(record);
		}

		public void LateUpdate()
		{
			if (!_gameBbMediator.IsInFight)
				return;


			var record = GetFromPool();
			record.StartPoint = _saber.StartPoint;
			record.EndPoint = _saber.EndPoint;
			record.Rotation = _saber.Rotation;
			record.Timestamp = Time.time;

			_history.Insert(0, record);
			if (_history.Count > _historySize)
			{
				var lastIndex = _history.Count - 1;
				StoreToPool(_history[lastIndex]);
				_history.RemoveAt(lastIndex);
			}
		}

		public SaberHistoryRecord Interpolate(float timestamp)
		{
			// Because the list is newest-first, these pick the closest records at or before and at
			// or after timestamp. A time newer than all records uses the live saber, and one older
			// than all uses the oldest record alone. For example, records at 1.0 and 1.1 with
			// timestamp 1.05 give t 0.5.
			var prevItem = _history.FirstOrDefault(x => x.Timestamp <= timestamp);
			SaberHistoryRecord nextItem = _history.LastOrDefault(x => x.Timestamp >= timestamp) ?? new SaberHistoryRecord()
			{
				StartPoint = _saber.StartPoint,
				EndPoint = _saber.EndPoint,
				Rotation = _saber.Rotation,
				Timestamp = Time.time,
			};

			if (prevItem == null)
				prevItem = nextItem;
			float t = Mathf.InverseLerp(prevItem.Timestamp, nextItem.Timestamp, timestamp);
			Vector3 start = Vector3.Lerp(prevItem.StartPoint, nextItem.StartPoint, t);
			Vector3 end = Vector3.Lerp(prevItem.EndPoint, nextItem.EndPoint, t);

			return new SaberHistoryRecord
			{
				StartPoint = start,
				EndPoint = end,
				Timestamp = timestamp,
			};
		}
	}
}
