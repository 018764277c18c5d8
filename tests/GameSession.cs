// A run of the game for the tests: the host's start scene (player/StartScene.cs) through the game's own start-up code,
// on a data folder of its own, with the engine, the container and the start's flags as at launch.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Fencing;
using PestelLib.SharedLogic;
using PestelLib.SharedLogicClient;
using Player;
using S;
using UiData;
using UnityDI;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The game keeps its state in statics (engine, container, Gui): its tests run one at a time.
    [CollectionDefinition("Game", DisableParallelization = true)]
    public class GameCollection
    {
    }

    public sealed class GameSession : IDisposable
    {
        public readonly string DataPath = Path.Combine(Path.GetTempPath(), "fencing-test-" + Guid.NewGuid().ToString("N"));

        private readonly List<string> _exceptions = new List<string>();

        public void Dispose()
        {
            UnityEngine.Debug.LogWritten -= OnLog;
            EngineLoop.Reset();
            if (Directory.Exists(DataPath))
            {
                Directory.Delete(DataPath, true);
            }
        }

        // Clears what a process would not have at launch; the data folder stays.
        public void NewRun()
        {
            Environment.SetEnvironmentVariable("FENCING_DATA_PATH", DataPath);
            EngineLoop.Reset();
            ContainerHolder.Container = null;
            GameInitState.InitComplete = false;
            GameInitState.UIPreloadedFinish = false;
            foreach (var field in typeof(TaskInitDependencyInjection).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            {
                field.SetValue(null, null);
            }
            UnityEngine.Debug.WriteToConsole = false;
        }

        public bool Start()
        {
            NewRun();
            return StartScene.Run(StartScene.Build(), 3000);
        }

        // A returning player's start: the first run, then the flag the intro fight sets at its end, then a second run.
        public MainMenuScreen StartAtMainMenu()
        {
            Assert.True(Start());
            Execute(new CommandTutorInfoPassed { Flag = TutorialFlags.OldMenuTutorialDone });
            Assert.True(Start());
            DismissNotifications();
            TakeDailyReward();
            return Assert.IsType<MainMenuScreen>(StartScene.TopScreen);
        }

        // The user takes the day's reward the main menu shows, if it shows one (DailyRewardsScreen), and taps its splash away.
        public void TakeDailyReward()
        {
            var screen = StartScene.TopScreen as DailyRewardsScreen;
            if (screen != null)
            {
                screen.GetReward();
                Frames(2);
                Assert.IsType<MessageBoxRevenueScreen>(StartScene.TopScreen).OnPressB();
                Frames(30);
            }
        }

        // The user taps away the game's pending notifications and the coach's messages that the screen on top shows, one after
        // the other.
        public void DismissNotifications()
        {
            var notifications = Resolve<FencingNotificationManager>();
            for (var i = 0; i < 20 && (notifications.IsShowingNotifications || StartScene.TopScreen is MessageBoxEventScreen); i++)
            {
                var box = StartScene.TopScreen as MessageBoxEventScreen;
                if (box != null)
                {
                    box.Continue();
                }
                Frames(30);
            }
        }

        // The user taps away the notifications on top, one after the other (a reward's box, the reward cards, a story message);
        // the screens tapped, a story message by its caption; up to the screen named stopAt, if given.
        public List<string> TapAwayNotifications(string stopAt = null)
        {
            var shown = new List<string>();
            for (var top = TopScreen; top != null && top.name != stopAt && (top is MessageBoxScreen || top.GetType().Name == "CardRewardScreen"); top = TopScreen)
            {
                var message = top as MessageBoxEventScreen;
                shown.Add(message != null ? message.GetViewModel.Caption : top.GetType().Name);
                if (message != null)
                {
                    message.Continue();
                }
                else if (top is MessageBoxScreen)
                {
                    ((MessageBoxScreen) top).OnPressB();
                }
                else
                {
                    top.GetType().GetMethod("OnContinue").Invoke(top, null);
                }
                Frames(30);
            }
            return shown;
        }

        // The exceptions the game's code logs from the call on (the engine's log watched).
        public List<string> WatchExceptions()
        {
            UnityEngine.Debug.LogWritten += OnLog;
            return _exceptions;
        }

        private void OnLog(string text, LogType type)
        {
            if (type == LogType.Exception)
            {
                _exceptions.Add(text);
            }
        }

        public SharedLogicCore Core
        {
            get { return Resolve<SharedLogicCore>(); }
        }

        public T Resolve<T>()
        {
            return ContainerHolder.Container.Resolve<T>();
        }

        public void Execute(object command)
        {
            Resolve<CommandProcessor>().ExecuteCommand(command);
        }

        public Component TopScreen
        {
            get { return StartScene.TopScreen; }
        }

        // What a screen's bindings see: the context its root holds.
        public static T ViewModel<T>(Component screen)
        {
            var data = typeof(UIDataContext).GetProperty("DataObject", BindingFlags.Instance | BindingFlags.NonPublic);
            return (T)data.GetValue(screen.GetComponent<UIRootContext>());
        }

        // The fight's end by the round's own method (the pause screen's debug end), then the user's tap through the cutscene.
        public void EndTheFight(EloRatingGameResult result)
        {
            Resolve<GameBBMediator>().RoundLogic.DbgFinishBattle(result);
            Frames(150);
            Tap();
            Frames(60);
        }

        // A touch of the screen, one frame long (the cutscene's skip).
        public void Tap()
        {
            UnityEngine.Input.SetMouseButton(0, true);
            Frames(1);
            UnityEngine.Input.SetMouseButton(0, false);
        }

        public void Frames(int count)
        {
            EngineLoop.RunFrames(count);
        }
    }
}
