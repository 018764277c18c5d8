/*
 * Builds a RatingContext from the PvP tournament rating at Start and then refreshes only its
 * Rating every second. The played-games count and the division icon are set once from the starting
 * values.
 */
using System.Collections;
using PestelLib.SharedLogic;
using S;
using UnityDI;
using UnityEngine;

namespace ValbeVo
{
    public class Rating : MonoBehaviour
    {
        [Dependency] private SharedLogicCore _sharedLogic;
        public Fencing.RatingContext ViewModel { get; private set; }

        private void Start()
        {
            ContainerHolder.Container.BuildUp(this);
            var ratingModel = _sharedLogic.Context.PvpTournament.TournamentRating;
            ViewModel = new Fencing.RatingContext();
            ViewModel.Rating = ratingModel.Rating;
            ViewModel.PlayedGames = ratingModel.PlayedGames;
            ViewModel.DivisionIcon = Fencing.PvpTournamentUtils.GetDivisionIcon(ViewModel.Rating, _sharedLogic.Context.PvpTournament);

            StartCoroutine(UpdateRating());
        }

        private IEnumerator UpdateRating()
        {
            // The rating is polled rather than tracked through events. The loop ends only when
            // Unity stops the coroutine, such as when this object is destroyed or deactivated.
            while (true)
            {
                var ratingModel = _sharedLogic.Context.PvpTournament.TournamentRating;
                ViewModel.Rating = ratingModel.Rating;
                yield return new WaitForSeconds(1);
            }
        }
    }
}
