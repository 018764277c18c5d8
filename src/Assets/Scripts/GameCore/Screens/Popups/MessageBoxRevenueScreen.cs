/*
 * Shows a reward popup for one RevenueDef. Show opens it as a popup; SetRevenue derives the
 * locker, reward and skip flags and the nested revenue view model from the def. An animation event
 * can play a jingle that lowers the menu ambient group while it plays. ShareOnFB posts the
 * localized reward description through the Facebook login. Dependencies are injected in Start, or
 * earlier if SetRevenue runs first.
 */
using System.Collections;
using System.Linq;

using PestelLib.SharedLogic.Defs;
using UnityEngine;
using UnityEngine.UI;
using UnityDI;
using JetBrains.Annotations;
using PestelLib.Localization;
using FacebookIntegration;
using DarkTonic.MasterAudio;
using PestelLib.SharedLogic;

namespace Fencing
{
	public class MessageBoxRevenueScreen : MessageBoxScreen
	{
		[Dependency]
		private SharedLogicCore _sharedLogicCore;

		[Dependency]
		private FacebookLogin _facebookLogin;

		[Dependency]
		private LocalizationData _localizationData;

		[Dependency]
		private UIVolumeControl _volumeControl;

		[Dependency]
		private IFencingStats _fencingStats;

		[SerializeField]
		private string _jingleSound;
		
		/// <summary>
		/// Always true for this screen.
		/// </summary>
		public override bool CanBeCancelled
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// IsAutoHide is reset on every enable, so a tap can close the popup again each time it is
		/// shown.
		/// </summary>
		protected override void OnEnable()
		{
			base.OnEnable();
			IsAutoHide = true;
		}

		protected override void Start()
		{
			base.Start();
			BuildDependencies();
		}

		protected override void CreateContext()
		{
			viewModel = new MessageBoxRevenueContext(this);
		}

		public void SetRevenue(RevenueDef revenueDef)
		{
			// SetRevenue can run right after Show, before Start has injected dependencies, so it
			// builds up on demand.
			if(_sharedLogicCore == null)
			{
				BuildDependencies();
			}

			var vm = (MessageBoxRevenueContext)viewModel;

			vm.IsLocker = false;
			// Example: LockerId "sword" gives SkipDisabled true, ShowAsReward false and IsLocker
			// true; an empty LockerId with PropertyId "x" gives SkipDisabled false, ShowAsReward
			// true and IsLocker true.
			vm.SkipDisabled = revenueDef.LockerId == "sword" || revenueDef.LockerId == "cross_helm";
			vm.ShowAsReward = string.IsNullOrEmpty(revenueDef.LockerId);

			if(!string.IsNullOrEmpty(revenueDef.LockerId) || !string.IsNullOrEmpty(revenueDef.PropertyId))
			{
				vm.IsLocker = true;
			}

			vm.Revenue = new RevenueModel(revenueDef).ViewModel;

		}

		private void BuildDependencies()
		{
			ContainerHolder.Container.BuildUp(this);
		}
		
		public static MessageBoxRevenueScreen ShowRevenueMessageBoxScreen(string prefab = "RewardSplashScreen")
		{
			var screen = ContainerHolder.Container.Resolve<PestelLib.UI.Gui>().Show<MessageBoxRevenueScreen>(prefab, PestelLib.UI.GuiScreenType.Popup);
			return screen;
		}

		/// <summary>
		/// Does nothing when no jingle is set in the inspector.
		/// </summary>
		public void OnAnimEventPlayJingle()
		{
			if (string.IsNullOrEmpty(_jingleSound))
			{
				return;
			}

			StartCoroutine(PlayJingle());
		}

		private IEnumerator PlayJingle()
		{
			// Fades the ambient group over 0.3 seconds to the music volume capped at 0.5; with
			// music at 0.8 the target is 0.5, and with music at 0.2 it is 0.2.
			MasterAudio.FadeSoundGroupToVolume("MainMenuAmbient", Mathf.Min(0.5f, _volumeControl.Music), 0.3f);
			yield return MasterAudio.PlaySoundAndWaitUntilFinished(_jingleSound);

			// Restores the ambient group only when music is on; at zero it was faded to zero and
			// stays there.
			if (_volumeControl.Music > 0)
			{
				MasterAudio.FadeSoundGroupToVolume("MainMenuAmbient", _volumeControl.Music, 0.3f);
			}
		}

		[BindableMethod]
		public void ShareOnFB()
		{
			// Description is used as a localization key and inserted into the "share_prize_desc"
			// template.
			var prize = ((MessageBoxRevenueContext)viewModel).Revenue.Description;

			_facebookLogin.Share(_localizationData.Get("share_prize_cap"),
								 string.Format(_localizationData.Get("share_prize_desc"), _localizationData.Get(prize)),
								 _localizationData.Get("share_prize_img"));
		}
	}
}
