// The game's shared logic: the player's skill, which picks the computer opponent's behaviour. Behaviours come in levels
// named "<preset>_<level>" (AIBehaviorDef ids, e.g. CampaignTierC_1, pvp_tier_2); the campaign skill grows with the
// campaign win streak, the pvp skill with the pvp rating.
using System;
using System.Collections.Generic;
using PestelLib.SharedLogic.Defs;
using S;

namespace PestelLib.SharedLogic.Modules
{
    public class PlayerSkillModule : SharedLogicModule
    {
        private const string PvpPreset = "pvp_tier";
        private const int PvpRatingPerLevel = 100;

        public PlayerSkillModule(SharedLogicCore core) : base(core)
        {
        }

        // 1 and up: one level more for each two campaign wins in a row.
        public int CurrentPveSkillLevel
        {
            get { return 1 + State.Statistics.WinStatistics.PveWinStreak / 2; }
        }

        public int MaxPvpSkillLevel
        {
            get { return Math.Max(MinPvpSkillLevel, Math.Min(GetLevels(PvpPreset).Count, 1 + State.Pvp.Rating / PvpRatingPerLevel)); }
        }

        public int MinPvpSkillLevel
        {
            get { return 1; }
        }

        // The behaviour of the settings' preset at a level (0 is the first; past the last, the last).
        public AIBehaviorDef GetPveAiBehavior(AISettingsDef settings, int level)
        {
            if (settings == null)
            {
                return null;
            }
            var levels = GetLevels(BaseName(settings.BehaviorPreset));
            if (levels.Count == 0)
            {
                return Defs.AiBehaviorDefs.Find(x => x.Id == settings.BehaviorPreset);
            }
            return levels[Math.Max(0, Math.Min(level, levels.Count - 1))];
        }

        public AIBehaviorDef GetPveAiBehaviorBySkill(AISettingsDef settings)
        {
            return GetPveAiBehavior(settings, CurrentPveSkillLevel - 1);
        }

        // The numbered behaviours "<name>_<n>", by n.
        private List<AIBehaviorDef> GetLevels(string name)
        {
            var levels = new List<AIBehaviorDef>();
            if (string.IsNullOrEmpty(name))
            {
                return levels;
            }
            foreach (var def in Defs.AiBehaviorDefs)
            {
                if (def.Id != null && BaseName(def.Id) == name && def.Id != name)
                {
                    levels.Add(def);
                }
            }
            levels.Sort((a, b) => LevelOf(a.Id).CompareTo(LevelOf(b.Id)));
            return levels;
        }

        private static string BaseName(string id)
        {
            var index = id == null ? -1 : id.LastIndexOf('_');
            int level;
            return index > 0 && int.TryParse(id.Substring(index + 1), out level) ? id.Substring(0, index) : id;
        }

        private static int LevelOf(string id)
        {
            int level;
            return int.TryParse(id.Substring(id.LastIndexOf('_') + 1), out level) ? level : 0;
        }
    }
}
