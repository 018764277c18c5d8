// The start (issue 13): the host's start scene (player/StartScene.cs) through the game's own start-up code, Initializer.Awake.
using System;
using System.IO;
using Fencing;
using PestelLib.SharedLogic;
using PestelLib.SharedLogicClient;
using Player;
using S;
using UnityDI;
using UnityEngine;
using Xunit;

namespace Tests.Start
{
    [CollectionDefinition("Start", DisableParallelization = true)]
    public class StartCollection
    {
    }

    [Collection("Start")]
    public class StartTests : IDisposable
    {
        private static readonly string[] Tasks =
        {
            "TaskDownloadObb", "TaskInitDependencyInjection", "TaskShowLoadingScreen", "TaskCheckFreeSpace", "TaskShowStateLabel",
            "TaskInitRequestQueue", "TaskCheckServerConnection", "TaskInitTimer", "TaskDelayOneFrame", "TaskInitFacebook",
            "TaskInitPlayerState", "TaskProcessStateVersion", "TaskMakePlayers", "TaskInitManagers", "TaskInitScene", "TaskCallInit",
            "TaskMakeSportsmenRoom", "TaskUIPreload", "TaskGameServiceInitialize", "TaskPlayerId", "TaskPrivatePolicyDialog"
        };

        private readonly string _data = Path.Combine(Path.GetTempPath(), "fencing-start-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            EngineLoop.Reset();
            if (Directory.Exists(_data))
            {
                Directory.Delete(_data, true);
            }
        }

        // A new run of the game on the test's data folder: the engine, the container and the start's flags as at launch.
        private void NewRun()
        {
            Environment.SetEnvironmentVariable("FENCING_DATA_PATH", _data);
            EngineLoop.Reset();
            ContainerHolder.Container = null;
            GameInitState.InitComplete = false;
            GameInitState.UIPreloadedFinish = false;
            UnityEngine.Debug.WriteToConsole = false;
        }

        private bool Start()
        {
            NewRun();
            return StartScene.Run(StartScene.Build(), 3000);
        }

        private static SharedLogicCore Core
        {
            get { return ContainerHolder.Container.Resolve<SharedLogicCore>(); }
        }

        [Fact]
        public void FirstRunRunsEveryTaskOnANewStateAndSavesTheAcceptedPolicy()
        {
            Assert.True(Start());

            Assert.True(StartScene.PolicyAccepted);
            foreach (var task in Tasks)
            {
                Assert.Contains("Flurry: " + task + "_success", UnityEngine.Debug.Lines);
            }
            Assert.True(Core.Context.TutorialModule.IsStepPassed(TutorialFlags.SA_POLICY_ACCEPTED));
            Assert.True(File.Exists(Path.Combine(_data, "saveRealtime.bin")));
        }

        [Fact]
        public void NextRunLoadsTheSavedStateAndReachesTheMainMenu()
        {
            Assert.True(Start());
            // What GameBBMediator.SetFirstBattleTutorialDone executes when the intro fight ends.
            ContainerHolder.Container.Resolve<CommandProcessor>().ExecuteCommand(new CommandTutorInfoPassed { Flag = TutorialFlags.OldMenuTutorialDone });

            Assert.True(Start());

            Assert.False(StartScene.PolicyAccepted);
            Assert.True(Core.Context.TutorialModule.IsStepPassed(TutorialFlags.OldMenuTutorialDone));
            Assert.IsType<MainMenuScreen>(StartScene.TopScreen);
        }

        [Fact]
        public void CorruptedSaveFailsThePlayerStateTaskWithTheErrorBox()
        {
            NewRun();
            Directory.CreateDirectory(_data);
            File.WriteAllText(Path.Combine(_data, "saveRealtime.bin"), "not a saved state");
            PlayerPrefs.SetInt("SaveVersion", TaskInitPlayerState.SaveVersion);
            PlayerPrefs.Save();

            Assert.False(Start());

            Assert.Equal("TaskInitPlayerState", StartScene.FailedTask);
            Assert.IsType<MessageBoxScreen>(StartScene.TopScreen);
        }
    }
}
