/*
 * Defines the view models for a friends screen, plus FriendModel, which wraps one friend.
 * FriendsContext holds a collection of FriendContext entries together with screen flags and
 * numbers. FriendContext carries one friend's name, id, level, marked and occupied flags, and a
 * mission colour string. FriendModel creates its FriendContext and keeps it in step with the club
 * module. UpdateOccupiedState asks whether the friend is occupied, GetColor derives the colour
 * from the friend's assigned mission, and SwitchMarked toggles the mark only for friends that have
 * a sportsman state and are not occupied.
 */
using System;
using System.Linq;
using UiData;
using UnityDI;
using UnityEngine;
using S;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using UI.Sources;
using PestelLib.UI;
namespace Fencing
{
    public class FriendsContext: Context, UiData.IModelReference
    {
	    /// <summary>
	    /// Player starts as null, and the shown code never assigns it.
	    /// </summary>
	    public readonly UiData.VariableContext<FriendContext> PlayerEzVariableContext = new UiData.VariableContext<FriendContext>(null);
	    public FriendContext Player
	    {
		    get 
		    {
			    return PlayerEzVariableContext.Value;
		    }

		    set 
		    {
			    PlayerEzVariableContext.Value = value;
		    }
	    }
	    private readonly UiData.Property<System.Boolean> _privatePlayerLoadedProperty = new UiData.Property<System.Boolean>();
	    public UiData.Property<System.Boolean> PlayerLoadedProperty
	    {
		    get 
		    {
			    return _privatePlayerLoadedProperty;
		    }
	    }

	    public System.Boolean PlayerLoaded
	    {
		    get 
		    {
			    return PlayerLoadedProperty.GetValue();
		    }

		    set 
		    {
			    PlayerLoadedProperty.SetValue(value);
		    }
	    }
	    private readonly UiData.Property<System.Boolean> _privateOpponentLoadedProperty = new UiData.Property<System.Boolean>();
	    public UiData.Property<System.Boolean> OpponentLoadedProperty
	    {
		    get 
		    {
			    return _privateOpponentLoadedProperty;
		    }
	    }

	    public System.Boolean OpponentLoaded
	    {
		    get 
		    {
			    return OpponentLoadedProperty.GetValue();
		    }

		    set 
		    {
			    OpponentLoadedProperty.SetValue(value);
		    }
	    }
	    private readonly UiData.Collection<FriendContext> _privateFriends = new UiData.Collection<FriendContext>();
	    public UiData.Collection<FriendContext> Friends
	    {
		    get 
		    {
			    return _privateFriends;
		    }
	    }
	    private readonly Property<bool> _privateLoadingProperty = new Property<bool>();
	    public Property<bool> LoadingProperty
	    {
		    get 
		    {
			    return _privateLoadingProperty;
		    }
	    }

	    public bool Loading
	    {
		    get 
		    {
			    return LoadingProperty.GetValue();
		    }

		    set 
		    {
			    LoadingProperty.SetValue(value);
		    }
	    }
	    private readonly Property<int> _privateScreenIndexProperty = new Property<int>();
	    public Property<int> ScreenIndexProperty
	    {
		    get 
		    {
			    return _privateScreenIndexProperty;
		    }
	    }

	    public int ScreenIndex
	    {
		    get 
		    {
			    return ScreenIndexProperty.GetValue();
		    }

		    set 
		    {
			    ScreenIndexProperty.SetValue(value);
		    }
	    }
	    private readonly Property<bool> _privateOccupiedProperty = new Property<bool>();
	    public Property<bool> OccupiedProperty
	    {
		    get 
		    {
			    return _privateOccupiedProperty;
		    }
	    }

	    public bool Occupied
	    {
		    get 
		    {
			    return OccupiedProperty.GetValue();
		    }

		    set 
		    {
			    OccupiedProperty.SetValue(value);
		    }
	    }
	    private readonly Property<int> _privatePlayerLevelProperty = new Property<int>();
	    public Property<int> PlayerLevelProperty
	    {
		    get 
		    {
			    return _privatePlayerLevelProperty;
		    }
	    }

	    public int PlayerLevel
	    {
		    get 
		    {
			    return PlayerLevelProperty.GetValue();
		    }

		    set 
		    {
			    PlayerLevelProperty.SetValue(value);
		    }
	    }

	    /// <summary>
	    /// Model is set once in the constructor and cannot be changed from outside the class.
	    /// </summary>
	    public object Model { get; private set; }

        public FriendsContext(object model)
        {
            Model = model;
        }
    } 

    public class FriendContext: Context, UiData.IModelReference
    {
	    private readonly UiData.Property<System.String> _privateNameProperty = new UiData.Property<System.String>();
	    public UiData.Property<System.String> NameProperty
	    {
		    get 
		    {
			    return _privateNameProperty;
		    }
	    }

	    public System.String Name
	    {
		    get 
		    {
			    return NameProperty.GetValue();
		    }

		    set 
		    {
			    NameProperty.SetValue(value);
		    }
	    }
	    private readonly UiData.Property<System.String> _privateIdProperty = new UiData.Property<System.String>();
	    public UiData.Property<System.String> IdProperty
	    {
		    get 
		    {
			    return _privateIdProperty;
		    }
	    }

	    public System.String Id
	    {
		    get 
		    {
			    return IdProperty.GetValue();
		    }

		    set 
		    {
			    IdProperty.SetValue(value);
		    }
	    }
	    private readonly UiData.Property<System.Int32> _privateLevelProperty = new UiData.Property<System.Int32>();
	    public UiData.Property<System.Int32> LevelProperty
	    {
		    get 
		    {
			    return _privateLevelProperty;
		    }
	    }

	    public System.Int32 Level
	    {
		    get 
		    {
			    return LevelProperty.GetValue();
		    }

		    set 
		    {
			    LevelProperty.SetValue(value);
		    }
	    }
	    private readonly UiData.Property<System.Boolean> _privateMarkedProperty = new UiData.Property<System.Boolean>();
	    public UiData.Property<System.Boolean> MarkedProperty
	    {
		    get 
		    {
			    return _privateMarkedProperty;
		    }
	    }

	    public System.Boolean Marked
	    {
		    get 
		    {
			    return MarkedProperty.GetValue();
		    }

		    set 
		    {
			    MarkedProperty.SetValue(value);
		    }
	    }
	    private readonly UiData.Property<System.Boolean> _privateOccupiedProperty = new UiData.Property<System.Boolean>();
	    public UiData.Property<System.Boolean> OccupiedProperty
	    {
		    get 
		    {
			    return _privateOccupiedProperty;
		    }
	    }

	    public System.Boolean Occupied
	    {
		    get 
		    {
			    return OccupiedProperty.GetValue();
		    }

		    set 
		    {
			    OccupiedProperty.SetValue(value);
		    }
	    }
	    /// <summary>
	    /// Holds a colour as a string, as returned by FriendModel.GetColor: either the fixed
	    /// no-mission value or the slot colour from the definitions.
	    /// </summary>
	    private readonly UiData.Property<System.String> _privateMissionColorProperty = new UiData.Property<System.String>();
	    public UiData.Property<System.String> MissionColorProperty
	    {
		    get 
		    {
			    return _privateMissionColorProperty;
		    }
	    }

	    public System.String MissionColor
	    {
		    get 
		    {
			    return MissionColorProperty.GetValue();
		    }

		    set 
		    {
			    MissionColorProperty.SetValue(value);
		    }
	    }

	    public object Model { get; private set; }

        public FriendContext(object model)
        {
            Model = model;
        }
    }   

    /// <summary>
    /// Wraps one friend by uid and name. The constructor creates the FriendContext and passes this
    /// object in as the context's Model.
    /// </summary>
    public class FriendModel
    {
        [Dependency]
        private SharedLogicCore _sharedLogicCore;

        private FriendContext _viewModel;
        public string Uid { get; private set; }
        public string Name { get; private set; }
        /// <summary>
        /// Occupied is not stored here; it reads and writes the view model's property.
        /// </summary>
        public bool Occupied
        {
            get { return _viewModel.Occupied; }
            set { _viewModel.Occupied = value; }
        }

        public FriendContext ViewModel { get { return _viewModel; } }

        private SportsmanState _sportsmanState;

        public FriendModel(string uid, string name, SportsmanState state = null)
        {
            // Injection has to run before the view model is created, because GetColor uses
            // _sharedLogicCore, which is null until BuildUp fills it.
            ContainerHolder.Container.BuildUp(this);
            Uid = uid;
            Name = name;
            // The colour is read once here. Later it is refreshed only by UpdateOccupiedState, and
            // only when the friend is occupied.
            _viewModel = new FriendContext(this) { Name = name, Id = uid, MissionColor = GetColor() };
            SportsmanState = state;
        }

        [BindableMethod]
        public void SwitchMarked()
        {
            // Without a sportsman state the friend cannot be marked, and an occupied friend's mark
            // is left unchanged.
            if (_sportsmanState == null) return;
            if (!Occupied)
            {
                ViewModel.Marked = !ViewModel.Marked;
            }
        }

        /// <summary>
        /// This is a read-only view of the mark. In this class, the mark is toggled by SwitchMarked
        /// and cleared by UpdateOccupiedState.
        /// </summary>
        public bool Marked
        {
            get { return ViewModel.Marked; }
        }

        public SportsmanState SportsmanState
        {
            get { return _sportsmanState; }
            set { _sportsmanState = value; }
        }

        public void UpdateOccupiedState()
        {
            // Asks the club module on each call. When the friend is occupied, the mark is dropped
            // and the colour read again; when the friend is free, the colour stays as it was.
            Occupied = _sharedLogicCore.Context.ClubModule.IsFriendOccupied(Uid);            
            if (Occupied)
            {
                ViewModel.Marked = false;
                ViewModel.MissionColor = GetColor();
            }
        }

        string GetColor()
        {
            var assignedMissionId = _sharedLogicCore.Context.ClubModule.GetFriendMissionId(Uid);
            // A null or empty mission id means no mission is assigned, and the fixed string below
            // is returned.
            if (string.IsNullOrEmpty(assignedMissionId))
            {
                return "ffffff00";
            }
            ClubMission missionDef = null;
            // First throws if no mission def has this id, or if no slot def matches the mission's
            // SlotId, so the club module and the definitions must agree.
            missionDef = _sharedLogicCore.Defs.ClubMission.First(x => x.Id == assignedMissionId);
            var slotDef = _sharedLogicCore.Defs.ClubMissionSlots.First(x => x.Id == missionDef.SlotId);
            return slotDef.Color;
        }
    }
}
