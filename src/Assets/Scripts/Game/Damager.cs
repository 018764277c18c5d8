/*
 * Watches the saber found among this object's children during one attack and fires OnIntersect
 * once, with the collider it hit. Activate starts a run: it resets the saber and checks it at the
 * given timestamp. LateUpdate then checks again each frame using Time.time, and stops after the
 * first reported hit. Subscriptions to SportsmanConstructor and WeaponChanger keep _saber pointing
 * at the current weapon, and OnDestroy removes them.
 */
using System;
using UnityEngine;
using UnityDI;
using JetBrains.Annotations;
using PestelLib.SharedLogic.Defs;

namespace Fencing
{
	public class Damager : MonoBehaviour
	{
		/// <summary>
		/// Starts as an empty delegate, so LateUpdate can invoke it without a null check.
		/// </summary>
		public Action<Collider> OnIntersect = c => { };
		[Dependency] private Sportsman _player;

		private SportsmanConstructor _sportsmanConstructor;
		private WeaponChanger _weaponChanger;
		/// <summary>
		/// Set on the first hit, so one activation gives at most one OnIntersect call. Activate
		/// clears it.
		/// </summary>
		private bool _wasExecuted;
		private Saber _saber;
		public BattleAction UsedBattleAction { get; set; }

		public Vector3 IntersectionPoint
		{
			get { return _saber.IntersectionPoint; }
		}

		public Vector3 ColliderForward
		{
			get { return _saber.ColliderForward; }
		}

		public Vector3 WeaponRoot
		{
			get { return _saber.StartPoint; }
		}

		public Vector3 WeaponTip
		{
			get { return _saber.EndPoint; }
		}

		public bool SkipAllIntersections;

		private void Awake()
		{
			// Starts disabled, so LateUpdate does nothing until Activate enables it.
			enabled = false;
			_sportsmanConstructor = GetComponent<SportsmanConstructor>();
			_sportsmanConstructor.SubscribeOnModelChanged(OnModelChanged);
		}

		private void Start()
		{
			ContainerHolder.Container.BuildUp(this);
			_saber = GetComponentInChildren<Saber>();
		}

		public void Activate(float timestamp)
		{
			enabled = true;
			_wasExecuted = false;
			if (_saber == null)
				_saber = GetComponentInChildren<Saber>();
			// Without a saber, action or def, Activate returns after enabling the component.
			// LateUpdate still runs, but the saber is not reset for this activation.
			if (_saber == null || UsedBattleAction == null || UsedBattleAction.Def == null)
				return;
			_saber.Reset();
			_saber.IsShapeChangingAllowed = UsedBattleAction.Def.AllowChangeSaberShape;
			_saber.CheckIntersection(timestamp);
		}

		private void OnDestroy()
		{
			if (_sportsmanConstructor != null)
				_sportsmanConstructor.UnsubscribeOnModelChanged(OnModelChanged);

			if (_weaponChanger != null)
				_weaponChanger.OnWeaponChanged -= OnWeaponChanged;
		}

		private void OnDisable()
		{
		}

		private void LateUpdate()
		{
			if (_wasExecuted || _saber == null)
				return;

			if (!SkipAllIntersections)
				_saber.CheckIntersection(Time.time);

			// With SkipAllIntersections set, no new check runs. A hit the saber already recorded,
			// for example by Activate's check, still fires OnIntersect.
			if (!_saber.IsIntersection)
				return;

			_wasExecuted = true;
			OnIntersect(_saber.HitInfo.collider);
		}

		private void OnModelChanged()
		{
			// The old changer is unsubscribed before it is replaced, so the handler is never left
			// attached to a previous weapon changer.
			if (_weaponChanger != null)
				_weaponChanger.OnWeaponChanged -= OnWeaponChanged;
			_weaponChanger = GetComponentInChildren<WeaponChanger>();
			_weaponChanger.OnWeaponChanged += OnWeaponChanged;
			// Called directly, so _saber matches the new model's weapon right away instead of
			// after the next weapon change.
			OnWeaponChanged();
		}

		private void OnWeaponChanged()
		{
			_saber = GetComponentInChildren<Saber>();
		}
	}
}
