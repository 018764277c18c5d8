// The game's shared logic: what a player's item cards add up to in a fight (filled by the card effects module); SchoolBonuses: which slots give their school bonus.
using System.Collections.Generic;
using S;

namespace PestelLib.SharedLogic.Entity
{
    public class SchoolBonuses
    {
        private readonly Dictionary<ItemCardType, bool> _bonuses = new Dictionary<ItemCardType, bool>();

        public bool this[ItemCardType type]
        {
            get
            {
                bool value;
                return _bonuses.TryGetValue(type, out value) && value;
            }
            set { _bonuses[type] = value; }
        }

        public bool Helmet
        {
            get { return this[ItemCardType.Helmet]; }
        }

        public bool Body
        {
            get { return this[ItemCardType.Body]; }
        }

        public bool Legs
        {
            get { return this[ItemCardType.Legs]; }
        }

        public bool Banner
        {
            get { return this[ItemCardType.Banner]; }
        }

        public bool Weapon
        {
            get { return this[ItemCardType.Weapon]; }
        }
    }

    public class CardEffectsContainer
    {
        public float Power;
        public float Attack;
        public float Protection;
        public float Energy;
    }

    public class CardsEffectsContainer : CardEffectsContainer
    {
        public int LegendaryCardsCount;
        public SchoolBonuses SchoolBonuses = new SchoolBonuses();
        public List<string> SetItemsIds = new List<string>();
    }
}
