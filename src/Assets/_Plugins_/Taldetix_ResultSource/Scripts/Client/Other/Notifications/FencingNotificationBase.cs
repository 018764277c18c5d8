/*
 * Base for the notifications. The constructor injects shared services, and Execute runs a fixed
 * order: SetData fills the texts, CreateMessageBoxScreen builds the screen, its GameObject is kept
 * in _msgWindow, and SetupMessageBoxScreen wires the callbacks. Subclasses that override Execute
 * and then read _msgWindow must call this one first. Every exit from the default setup resets the
 * in-game time scale to 1 before reporting completion.
 */
using System;
using System.Linq;
using PestelLib.Localization;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.Utils;
using UI;
using UnityDI;

namespace Fencing
{
	public abstract class FencingNotificationBase : PestelLib.NotificationSystem.INotificationBase
	{
	    protected UnityEngine.GameObject _msgWindow;
	    protected string _headerText;
	    protected string _bodyText;
        protected string _buttonA;
        protected string _buttonB;
		protected string _revenueId;

	    [Dependency]
	    protected DefinitionsComponent DefinitionsComponent;

	    [Dependency]
	    protected PestelLib.UI.Gui _gui;

	    [Dependency]
	    protected LocalizationData LocalizationData;

	    [Dependency]
	    protected GameBBMediator GameBBMediator;
		
		protected FencingNotificationBase()
		{
		    // Runs before any subclass constructor body, so injected fields such as
		    // DefinitionsComponent are ready there.
		    ContainerHolder.Container.BuildUp(this);
        }

		protected abstract void SetData();

		public abstract object Serialize();

	    public virtual void Execute(Action onExecuted)
	    {
		    SetData();
		    var msgBox = CreateMessageBoxScreen();
		    _msgWindow = msgBox.gameObject;
		    SetupMessageBoxScreen(msgBox, onExecuted);
	    }

		/// <summary>
		/// Default screen used when a subclass does not supply one.
		/// </summary>
		protected virtual MessageBoxScreen  CreateMessageBoxScreen() => MessageBoxScreen.Show("RewardSplashScreen");

	    protected virtual void SetupMessageBoxScreen(MessageBoxScreen msgBox, Action onExecuted)
	    {
		    msgBox.Setup(_headerText,
			    _bodyText,
			    null, null,
			    () =>
			    {
					TimeSwitcher.SetTimescale(TimeSwitcher.TimeType.Ingame, 1);
					OnButtonA();
					onExecuted();
			    },
			    () =>
			    {
				    TimeSwitcher.SetTimescale(TimeSwitcher.TimeType.Ingame, 1);
				    OnButtonB();
				    onExecuted();
			    },
			    msgBox.CanBeCancelled
				    ? (Action) (() =>
				    {
					    // Cancel path, wired only when the screen allows cancelling; it skips both
					    // button hooks.
					    TimeSwitcher.SetTimescale(TimeSwitcher.TimeType.Ingame, 1);
					    onExecuted();
				    })
				    : null
		    );
	    }

        protected virtual void OnButtonA()
        {
        }

        protected virtual void OnButtonB()
        {
        }

        /// <summary>
        /// False when the locker id is unknown. True only when the locker's level equals the menu
        /// button's locker level and is above 0, so levels 3 and 3 give true while 0 and 0 give
        /// false. A missing menu button or menu locker throws from First.
        /// </summary>
        protected bool IsUnlockedWithMenu(string lockerId, string menuId)
        {
            LockerDef lockerDef = DefinitionsComponent.Defs.LockerDefs.FirstOrDefault(x => x.Id == lockerId);
            if (lockerDef == null)
            {
                return false;
            }

            MenuButtonDef menuDef = DefinitionsComponent.Defs.MenuButtons.First(x => x.Id == menuId);
            LockerDef menuLocker = DefinitionsComponent.Defs.LockerDefs.First(x => x.Id == menuDef.LockerId);

            return menuLocker.Level == lockerDef.Level && lockerDef.Level > 0;
        }
	}
}
