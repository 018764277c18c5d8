using BB;
using S;
using UnityDI;
using BBMessageBox;

namespace Fencing
{
	public class BattleInputTutorialScreen : BattleInputStandardScreen
	{
		[Dependency] private GameBBMediator _gameMediator;

		private void SelectSlot(BattleActionSlot actionSlot)
		{
			if (_gameMediator.IsEventType(CampaignEventType.Single) ||
				_gameMediator.IsEventType(CampaignEventType.Tutorial_Uniqueness_Battle) ||
				_gameMediator.IsEventType(CampaignEventType.Tutorial_Belts_Battle) ||
				_gameMediator.IsEventType(CampaignEventType.Tutorial_Meata_Type_Battle))
			{
				return;
			}

			var action = Player.GetSlotAction(actionSlot);
			if (action != null)
			{
				var tutorialInfo = ContainerHolder.Container.Resolve<TutorialInfoDispatcher>();

				if (tutorialInfo != null)
				{
					if (_gameMediator.IsEventType(CampaignEventType.Tutorial_Meata_Battle))
					{
						if (action.Def.Type == BattleActionType.GoForAttack)
						{
							PestelLib.SharedLogic.Defs.BattleActionDef itsActiont = tutorialInfo.ActionsDatabase.GetActionByType(BattleActionType.ItsAttack);
							if (itsActiont != null)
							{
								var player = _gameMediator.Bb.GetPlayer();
								if (player != null)
								{
									tutorialInfo.ShowInfo(new TutorialData
									(
										player.GetSlotAction(itsActiont.Slot),
										"tutorial_" + CampaignEventType.Tutorial_Meata_Battle + "_" + BattleActionType.ItsAttack,
										true
									));
								}
							}

							return;
						}
					}
					else if (_gameMediator.IsEventType(CampaignEventType.Tutorial_ToArena))
					{
						if (tutorialInfo.Battle1X1Tutorial != null)
						{
							tutorialInfo.Battle1X1Tutorial.OnSelectSlot(actionSlot);
						}
					}
				}

				SelectAction((int)actionSlot);
			}
		}

		public void ClickAction_1()
		{
			SelectSlot(BattleActionSlot.Attack);
		}

		public void ClickAction_2()
		{
			SelectSlot(BattleActionSlot.Special);
		}

		public void ClickAction_3()
		{
			SelectSlot(BattleActionSlot.Defence);
		}

		public void ClickForward(bool isOn)
		{
			if (_gameMediator.IsEventType(CampaignEventType.Tutorial_ToArena))
			{
				BBMessageBoxScreen.Show("train_caption", "train_toarena_arrow");
				return;
			}

			SelectForward(isOn);
		}

		public void ClickBackward(bool isOn)
		{
			if (_gameMediator.IsEventType(CampaignEventType.Tutorial_ToArena))
			{
				BBMessageBoxScreen.Show("train_caption", "train_toarena_arrow");
				return;
			}

			SelectBackward(isOn);
		}
	}
}
