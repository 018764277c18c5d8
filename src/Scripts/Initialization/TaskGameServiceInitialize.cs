/*
 * Startup task that signs in to Play Games through the container's PlayGamesController. A
 * successful login loads achievements and completes the task. A failed login shows a retry box
 * whose button calls Login again with the same handler.
 */
using PestelLib.TaskQueueLib;
using PlayGamesIntegration;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class TaskGameServiceInitialize : Task
    {
        private PlayGamesController _playGamesController;

        public TaskGameServiceInitialize()
        {
        }

        public override void Run()
        {
            _playGamesController = ContainerHolder.Container.Resolve<PlayGamesController>();

            _playGamesController.Login(OnLoginResult);
        }

        private void OnLoginResult(bool success)
        {
            if (success)
            {
                ContainerHolder.Container.Resolve<AchievementsHolder>().LoadAchievements();
            }
            else
            {
                Debug.LogWarning("Play Games Initialization: Can't login to google play services!");
                var messageBoxg = MessageBoxScreen.ShowError("unable_login_googleplay_caption"
                    , "unable_login_googleplay_description", "unable_login_retry", null,
                    () => { _playGamesController.Login(OnLoginResult); });
                messageBoxg.IsAutoHide = true;

                // Returning here leaves the task pending until a later retry succeeds.
                return;
            }
            OnComplete(this);
        }
    }
}
