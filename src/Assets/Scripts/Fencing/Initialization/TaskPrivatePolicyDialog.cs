/*
 * Initialization task that holds loading until the player has accepted the privacy policy. If the
 * acceptance tutorial flag is already set, it sends a policy log request and completes at once.
 * Otherwise it opens a message box that stays up and completes only when the accept button closes
 * it and records the flag.
 */
using PestelLib.Localization;
using PestelLib.ServerClientUtils;
using PestelLib.SharedLogic;
using PestelLib.SharedLogicClient;
using PestelLib.TaskQueueLib;
using PestelLib.UI;
using UnityDI;
using UnityEngine;
using S;
using Fencing;

namespace Assets.Scripts.Fencing.Initialization
{
	public class TaskPrivatePolicyDialog : Task
	{
		[Dependency]
		private SharedLogicCore _sharedLogicCore;

		[Dependency]
		private RequestQueue _requestQueue;

		[Dependency]
		private Gui _gui;

		[Dependency]
		private CommandProcessor _commandProcessor;

		[Dependency]
		private global::Fencing.IFencingStats _fencingStats;

		[Dependency]
		private LocalizationData _localizationData;

		private GameObject _msgBox;

		public override void Run()
		{
			ContainerHolder.Container.BuildUp(this);
			_fencingStats.LogPolicyPopupOpenend();
			// True means the policy is not yet accepted and the dialog has to be shown.
			var messageSended = SendPolicyApprovalMessage();
			if (messageSended)
			{
				var msgScreen = MessageBoxScreen.Show("MessageBoxScreenPrivatePolicy");
				// The box stays open on button presses, so the more-info button can open the
				// document without dismissing it. AcceptPolicy closes the box explicitly.
				msgScreen.IsAutoHide = false;
				_msgBox = msgScreen.gameObject;
				msgScreen.Setup("using_rule", "policy_message_box_desc",
					"policy_more_info", "policy_accept",
					AcceptPolicy, ShowMoreInfo);
			}
			else
			{
				OnComplete(this);
			}
		}

		private bool SendPolicyApprovalMessage()
		{
			var policyAccepted = _sharedLogicCore.Context.TutorialModule.IsStepPassed(TutorialFlags.SA_POLICY_ACCEPTED);
			if (policyAccepted)
			{
				// The reply is ignored, so this task never waits on the log request.
				_requestQueue.SendRequest(new Request { AddPolicyLog = new AddPolicyLog() }, (response, collection) => { });
			}

			return !policyAccepted;
		}

		private void ShowMoreInfo()
		{
			string uri;
			// fr_FR and es_ES open translated documents. Every other locale opens the default one.
			switch (_localizationData.CurrentLocale)
			{
				case "fr_FR":
					uri = "http://static.example/uploads/privacy-policy-fr.pdf";
					break;
				case "es_ES":
					uri = "http://static.example/uploads/privacy-policy-es.pdf";
					break;
				default:
					uri = "http://static.example/uploads/privacy-policy.pdf";
					break;
			}
			Application.OpenURL(uri);
		}

		private void AcceptPolicy()
		{
			_gui.Close(_msgBox);
			// Setting this flag makes later runs take the already-accepted path in
			// SendPolicyApprovalMessage.
			_commandProcessor.ExecuteCommand(new CommandTutorInfoPassed { Flag = TutorialFlags.SA_POLICY_ACCEPTED });
			OnComplete(this);
			// Stats are logged after OnComplete, so the next task may already have started.
			_fencingStats.LogAcceptPolicy();
		}
	}
}
