/*
 * Holds the player's rating display: a division icon name, the rating value and the number of
 * games played. Each is a UiData Property with a plain wrapper forwarding to GetValue and
 * SetValue. The class has no Model and no logic, so whatever creates it must set all three values.
 */
using S;
using UiData;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class RatingContext : UiData.Context
    {
        private readonly UiData.Property<string> _privateDivisionIconProperty = new UiData.Property<string>();

        public string DivisionIcon
        {
            get { return DivisionIconProperty.GetValue(); }
            set { DivisionIconProperty.SetValue(value); }
        }

        public UiData.Property<string> DivisionIconProperty
        {
            get { return _privateDivisionIconProperty; }
        }

        private readonly UiData.Property<int> _privateRatingProperty = new UiData.Property<int>();

        public int Rating
        {
            get { return RatingProperty.GetValue(); }
            set { RatingProperty.SetValue(value); }
        }

        public UiData.Property<int> RatingProperty
        {
            get { return _privateRatingProperty; }
        }

        private readonly UiData.Property<int> _privatePlayedGamesProperty = new UiData.Property<int>();

        public int PlayedGames
        {
            get { return PlayedGamesProperty.GetValue(); }
            set { PlayedGamesProperty.SetValue(value); }
        }

        public UiData.Property<int> PlayedGamesProperty
        {
            get { return _privatePlayedGamesProperty; }
        }
    }
}
