/*
 * Drives the character's state machine for the customization preview. On start it sends the
 * preview event and listens for newly equipped item cards. A jacket, legs or helmet card plays a
 * matching look event, but only when at least MinDelay seconds have passed since the last one.
 * Other card types are ignored and do not reset the timer.
 */
using System;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using UnityDI;
using UnityEngine;

namespace Fencing
{
	public class SportsmanCustomizationAnimation : InitableMonoBehaviour
	{
		[Dependency] private SharedLogicCore _sharedLogicCore;
		private const float MinDelay = 1f;
		private CharacterFSMHolder _playMakerFastFsm;
		private PestelLib.SharedLogic.Modules.ItemCardModule _itemCardModule;

		/// <summary>
		/// Starts at 0, so cards equipped during the first second of game time play no animation.
		/// </summary>
		private float _playAnimTimestamp;

		private float TimeFromPlayAnim
		{
			get { return Time.time - _playAnimTimestamp; }
		}

		protected override void SafeStart()
		{
			base.SafeStart();
			_playMakerFastFsm = GetComponent<CharacterFSMHolder>();
			_itemCardModule = _sharedLogicCore.Context.ItemCardModule;
			_itemCardModule.NewCardEquipped += NewCardEquipped;
			_playMakerFastFsm.ProcessEvent(CharacterFSM.FsmEvent.OnCustomizationPreview);
		}

		private void OnDestroy()
		{
			if (_itemCardModule != null)
				_itemCardModule.NewCardEquipped -= NewCardEquipped;
		}

		private void NewCardEquipped(ItemCardDef card)
		{
			if (TimeFromPlayAnim < MinDelay)
				return;
			switch (card.Type)
			{
				case S.ItemCardType.Jacket:
					_playMakerFastFsm.ProcessEvent(CharacterFSM.FsmEvent.OnCustomizationLookUp);
					_playAnimTimestamp = Time.time;
					break;
				case S.ItemCardType.Legs:
					_playMakerFastFsm.ProcessEvent(CharacterFSM.FsmEvent.OnCustomizationLookDown);
					_playAnimTimestamp = Time.time;
					break;
				case S.ItemCardType.Helmet:
					_playMakerFastFsm.ProcessEvent(CharacterFSM.FsmEvent.OnCustomizationLookHelmet);
					_playAnimTimestamp = Time.time;
					break;
			}
		}
	}
}
