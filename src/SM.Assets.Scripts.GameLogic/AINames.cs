using PestelLib.Localization;
using PestelLib.SharedLogic.Defs;
using S;
using UnityDI;

namespace Fencing
{
    // Names of the computer opponents: level names are localization keys; "RandomName" picks a name
    // from the opponent names of the player's home country.
    public class AINames
    {
        private const string RandomNameKey = "RandomName";

        public static string Localize(string name, string homeCountry)
        {
            if (name == RandomNameKey)
            {
                return RandomName(homeCountry);
            }

            return string.IsNullOrEmpty(name) ? string.Empty : ContainerHolder.Container.Resolve<LocalizationData>().Get(name);
        }

        public static string Localize(string name, CampaignLevelDef levelDef, string homeCountry)
        {
            return Localize(name, homeCountry);
        }

        public static string FirstCityConvert(string name, string homeCountry, bool isMainHero)
        {
            return Localize(name, homeCountry);
        }

        public static string LocalizeExcludeCoach(CampaignLevelDef levelDef, string homeCountry, bool isMainHero)
        {
            return Localize(isMainHero ? levelDef.NameMan : levelDef.NameWoman, homeCountry);
        }

        private static string RandomName(string homeCountry)
        {
            var defs = ContainerHolder.Container.Resolve<Definitions>();
            var names = defs.OpponentNames.FindAll(n => n.CountryId == homeCountry);
            if (names.Count == 0)
            {
                names = defs.OpponentNames;
            }

            if (names.Count == 0)
            {
                return string.Empty;
            }

            return names[UnityEngine.Random.Range(0, names.Count)].ManName;
        }
    }
}
