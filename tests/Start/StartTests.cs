// The start: the host's start scene (player/StartScene.cs) through the game's own start-up code, Initializer.Awake.
using System;
using System.IO;
using Fencing;
using Player;
using S;
using UnityEngine;
using Xunit;

namespace Tests.Start
{
    [Collection("Game")]
    public class StartTests : IDisposable
    {
        private static readonly string[] Tasks =
        {
            "TaskDownloadObb", "TaskInitDependencyInjection", "TaskShowLoadingScreen", "TaskCheckFreeSpace", "TaskShowStateLabel",
            "TaskInitRequestQueue", "TaskCheckServerConnection", "TaskInitTimer", "TaskDelayOneFrame", "TaskInitFacebook",
            "TaskInitPlayerState", "TaskProcessStateVersion", "TaskMakePlayers", "TaskInitManagers", "TaskInitScene", "TaskCallInit",
            "TaskMakeSportsmenRoom", "TaskUIPreload", "TaskGameServiceInitialize", "TaskPlayerId", "TaskPrivatePolicyDialog"
        };

        private readonly GameSession _game = new GameSession();

        public void Dispose()
        {
            _game.Dispose();
        }

        [Fact]
        public void FirstRunRunsEveryTaskOnANewStateAndSavesTheAcceptedPolicy()
        {
            Assert.True(_game.Start());

            Assert.True(StartScene.PolicyAccepted);
            foreach (var task in Tasks)
            {
                Assert.Contains("Flurry: " + task + "_success", UnityEngine.Debug.Lines);
            }
            Assert.True(_game.Core.Context.TutorialModule.IsStepPassed(TutorialFlags.SA_POLICY_ACCEPTED));
            Assert.True(File.Exists(Path.Combine(_game.DataPath, "saveRealtime.bin")));
        }

        [Fact]
        public void NextRunLoadsTheSavedStateAndReachesTheMainMenu()
        {
            _game.StartAtMainMenu();

            Assert.False(StartScene.PolicyAccepted);
            Assert.True(_game.Core.Context.TutorialModule.IsStepPassed(TutorialFlags.OldMenuTutorialDone));
        }

        [Fact]
        public void CorruptedSaveFailsThePlayerStateTaskWithTheErrorBox()
        {
            _game.NewRun();
            Directory.CreateDirectory(_game.DataPath);
            File.WriteAllText(Path.Combine(_game.DataPath, "saveRealtime.bin"), "not a saved state");
            PlayerPrefs.SetInt("SaveVersion", TaskInitPlayerState.SaveVersion);
            PlayerPrefs.Save();

            Assert.False(StartScene.Run(StartScene.Build(), 3000));

            Assert.Equal("TaskInitPlayerState", StartScene.FailedTask);
            Assert.IsType<MessageBoxScreen>(StartScene.TopScreen);
        }
    }
}
