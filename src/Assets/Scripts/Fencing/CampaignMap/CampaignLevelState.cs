using System.Linq;
using PestelLib.SharedLogic.Defs;
using S;
using UnityDI;

namespace Fencing
{
    // Client view of one campaign level: its saved state (Data) with its definition and the stage
    // information the screens and the battle need.
    public class CampaignLevelState
    {
        [Dependency]
        private Definitions _defs;

        public CampaignLevelState(LevelState data)
        {
            ContainerHolder.Container.BuildUp(this);
            Data = data;
            Def = _defs.LevelDefs.FirstOrDefault(x => x.Id == data.Id);
        }

        public LevelState Data { get; private set; }

        public CampaignLevelDef Def { get; private set; }

        public string Id
        {
            get { return Data.Id; }
        }

        public EventState EventState
        {
            get { return Data.EventState; }
        }

        // The level's number in the campaign.
        public int CurrentLevel
        {
            get { return Def.Level; }
        }

        // The level is one stage of a ladder step fought in several stages.
        public bool MultiStaged
        {
            get { return Def.IsMultiStaged(_defs); }
        }

        // No stage of the same ladder step comes after this one.
        public bool IsLastStage
        {
            get
            {
                return !_defs.LevelDefs.Any(x => x.Tier == Def.Tier && x.LadderStep == Def.LadderStep && x.Stage > Def.Stage && Def.Stage != 0);
            }
        }
    }
}
