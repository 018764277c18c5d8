/*
 * Holds the bindable state of the fixture list: the bracket entries, the view model of the current
 * campaign stage, and that stage's index. FixtureListDataContainer creates one instance and shares
 * it with FixtureListScreen. FixtureListScreen sets Model and fills CurrentStage and
 * CurrentStageIndex each time it is enabled.
 */
using UiData;
using UnityDI;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic;
using UnityEngine;
using PestelLib.Log;
using TilePuzzleDef = S.TilePuzzleDef;
using UI.Sources;
using S;
using PestelLib.TaskQueueLib;
using PestelLib.UI;

namespace Fencing
{
    public class FixtureListContext : Context, IModelReference
    {
	    /// <summary>
	    /// Entries are read by position. Slots 0–7, 8–11 and 12–13 hold the three rounds, as
	    /// FixtureListDataContainer and FixtureListScreen lay them out.
	    /// </summary>
	    private readonly UiData.Collection<FixtureListElementContext> _privateElements = new UiData.Collection<FixtureListElementContext>();
	    public UiData.Collection<FixtureListElementContext> Elements
	    {
		    get 
		    {
			    return _privateElements;
		    }
	    }
	    public readonly VariableContext<CampaignMMXEventContext> CurrentStageEzVariableContext = new VariableContext<CampaignMMXEventContext>(null);
        public CampaignMMXEventContext CurrentStage
        {
            get
            {
                return CurrentStageEzVariableContext.Value;
            }

            set
            {
                CurrentStageEzVariableContext.Value = value;
            }
        }
        private readonly Property<int> _privateCurrentStageIndexProperty = new Property<int>();
        public Property<int> CurrentStageIndexProperty
        {
            get
            {
                return _privateCurrentStageIndexProperty;
            }
        }

        public int CurrentStageIndex
        {
            get
            {
                return CurrentStageIndexProperty.GetValue();
            }

            set
            {
                CurrentStageIndexProperty.SetValue(value);
            }
        }

	    public object Model { get; set; }
    } 
}
