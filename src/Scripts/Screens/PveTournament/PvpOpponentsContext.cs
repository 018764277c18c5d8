/*
 * Holds the bindable state of the PvP opponents screen for the UiData binding layer. Each value
 * lives in a readonly UiData.Property, and the plain C# property next to it only forwards to
 * GetValue and SetValue, so a write from code reaches whatever view is bound to that Property. The
 * object that owns the context is passed in and exposed as Model through IModelReference.
 */
using System;
using PestelLib.ClientConfig;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Utils;
using PestelLib.SharedLogicClient;
using PestelLib.UI;
using PestelLib.Utils;
using S;
using UiData;
using UnityDI;
using UnityEngine;
using PestelLib.FencingSerialization;
using Facebook.Unity;
using FacebookIntegration;
using PestelLib.ServerClientUtils;
using PestelLib.ServerShared;
using Debug = Fencing.Debug;
using Object = UnityEngine.Object;
using UI.Sources;

namespace Fencing
{
	public class PvpOpponentsContext : global::UiData.Context, global::UiData.IModelReference
	{
		public PvpOpponentsContext(object model)
		{
			Model = model;
		}
		
		/// <summary>
		/// Opponent cards shown on the screen. PvpOpponentsScreen adds, removes and selects entries
		/// here and trims the list to two.
		/// </summary>
		private readonly Collection<PvpOpponentContext> _privateOpponents = new Collection<PvpOpponentContext>();
		public Collection<PvpOpponentContext> Opponents { get { return _privateOpponents; } }
		
		private readonly global::UiData.Property<bool> _privateLoadingProperty = new global::UiData.Property<bool>();
		public global::UiData.Property<bool> LoadingProperty { get { return _privateLoadingProperty; } }
		public bool Loading { get { return LoadingProperty.GetValue(); } set { LoadingProperty.SetValue(value); } }
		
		/// <summary>
		/// Reward view for inviting a friend. The screen fills it from the "pvp_win_friend" revenue
		/// definition.
		/// </summary>
		private readonly global::UiData.Property<RevenueContext> _privateInviteRevenueProperty = new global::UiData.Property<RevenueContext>();
		public global::UiData.Property<RevenueContext> InviteRevenueProperty { get { return _privateInviteRevenueProperty; } }
		public RevenueContext InviteRevenue { get { return InviteRevenueProperty.GetValue(); } set { InviteRevenueProperty.SetValue(value); } }
		
		private readonly global::UiData.Property<bool> _privateFriendsLoadingProperty = new global::UiData.Property<bool>();
		public global::UiData.Property<bool> FriendsLoadingProperty { get { return _privateFriendsLoadingProperty; } }
		public bool FriendsLoading { get { return FriendsLoadingProperty.GetValue(); } set { FriendsLoadingProperty.SetValue(value); } }
		
		/// <summary>
		/// PvpOpponentModel.Fight sets this to true. While it is true, PvpOpponentsScreen.GoBack
		/// does nothing.
		/// </summary>
		private readonly global::UiData.Property<bool> _privateIsRoundStartedProperty = new global::UiData.Property<bool>();
		public global::UiData.Property<bool> IsRoundStartedProperty { get { return _privateIsRoundStartedProperty; } }
		public bool IsRoundStarted { get { return IsRoundStartedProperty.GetValue(); } set { IsRoundStartedProperty.SetValue(value); } }
		
		public object Model { get; private set; }
	}
}
