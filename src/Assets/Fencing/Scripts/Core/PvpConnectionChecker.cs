/*
 * Watches for loss of connection during a PVP fight in two ways: through the NetworkState
 * OnOffline event, and by polling OfflineMode once a second. On the first offline signal in a
 * fight, it freezes Time.timeScale and shows a one-button message box whose button leaves the
 * battle and restores time. Further signals are ignored until that button is pressed.
 */
using System.Collections;
using JetBrains.Annotations;
using PestelLib.ServerClientUtils;
using PestelLib.Utils;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class PvpConnectionChecker : MonoBehaviour
    {
        [Dependency]
        private GameBBMediator _gameBbMediator;

        [Dependency]
        private NetworkState _networkState;

        private bool _blockScreenVisible;

        private void Start()
        {
            ContainerHolder.Container.BuildUp(this);

            _networkState.OnOffline += OnOffline;

            StartCoroutine(CheckConnection());
        }

        private void OnDestroy()
        {
            _networkState.OnOffline -= OnOffline;
        }

        private IEnumerator CheckConnection()
        {
            // WaitForSeconds runs on scaled time, so while timeScale is 0 this poll stalls until
            // the button restores it.
            while (true)
            {
                if (_networkState.OfflineMode)
                {
                    OnOffline();
                }

                yield return new WaitForSeconds(1.0f);
            }
        }

        private void OnOffline()
        {
            // Prevents message boxes from stacking when the event and the poll both fire.
            if (_blockScreenVisible)
                return;

            if (_gameBbMediator.IsInPVPFight)
            {
                Time.timeScale = 0;
                _blockScreenVisible = true;

                MessageBoxScreen.Show(
                    caption: "pvp_fight_connection_failed_caption",
                    description: "pvp_fight_connection_failed_description",
                    buttonALabel: "unlock_yes",
                    buttonBLabel: null,
                    buttonAAction: () =>
                    {
                        _gameBbMediator.CleanUpAndExitFromBattle();
                        _blockScreenVisible = false;
                        Time.timeScale = 1;
                    }
                );
            }
        }
    }
}
