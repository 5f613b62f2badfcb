using System;
using I2.Loc;
using LannoLor.Application;
using LannoLor.Application.Game;
using LannoLor.Application.Input.Configurations;
using LannoLor.Application.Input.Data;
using LannoLor.Application.Input.ReticleSystem;
using LannoLor.Application.Time;
using LannoLor.Application.UI;
using LannoLor.Application.UI.Loading;
using LannoLor.Application.UI.Pausing;
using LannoLor.Application.UI.Scoring;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

namespace LannoLor.Example
{
    /// <summary>
    /// The example's scenes, built in code as Unity would load them from scene files: the smallest that let every
    /// job of the application run.
    /// </summary>
    internal static class Scenes
    {
        /// <summary>
        /// Scene names used both by Register and by the level data in BuildApplicationManager, so
        /// the two stay in step.
        /// </summary>
        internal const string Home = "Home";
        internal const string Level = "Level";

        /// <summary>
        /// Each name must match a name passed to SceneManager.LoadScene or a sceneName or
        /// loadingSceneName in the game data.
        /// </summary>
        internal static void Register()
        {
            Host.RegisterScene("ApplicationManager", BuildApplicationManager);
            Host.RegisterScene("InitialLoading", BuildInitialLoading);
            Host.RegisterScene("LoadGame", BuildLoadGame);
            Host.RegisterScene(Home, BuildHome);
            Host.RegisterScene(Level, BuildLevel);
            Host.RegisterScene("EndGame", BuildEndGame);
        }

        private static void BuildApplicationManager()
        {
            // The application's own parts are built as children of this object.
            var applicationManager = new GameObject("ApplicationManager").AddComponent<ApplicationManager>();

            Child(applicationManager.gameObject, "Clock").AddComponent<ChronosClockController>();

            var localization = Child(applicationManager.gameObject, "Localization");
            var languageSource = localization.AddComponent<LanguageSource>();
            // Languages are numbered in the order they are added (English 0, German 1), and each
            // AddTerm below lists its translations in that order, so "Play" reads "Spielen" while
            // German is current.
            languageSource.AddLanguage("English", "en");
            languageSource.AddLanguage("German", "de");
            // Term names equal the button names, because Button gives each Localize the object's
            // own name as its term.
            languageSource.AddTerm("Play", "Play", "Spielen");
            languageSource.AddTerm("Quit", "Quit", "Beenden");
            languageSource.AddTerm("Home", "Home", "Start");
            languageSource.AddTerm("Next", "Next", "Weiter");
            languageSource.AddTerm("Retry", "Retry", "Nochmal");
            languageSource.AddTerm("Resume", "Resume", "Fortsetzen");
            localization.AddComponent<I2.CoroutineManager>();

            var eventSystem = Child(applicationManager.gameObject, "ReticleEventSystem");
            eventSystem.AddComponent<ReticleEventSystem>();
            eventSystem.AddComponent<ReticleInputModule>();

            // The pause menu is a root object of its own, not a child of ApplicationManager, and
            // its one Animator drives both clips below.
            var pauseMenu = new GameObject("PauseMenu").AddComponent<AnimatedPauseMenu>();
            var animator = pauseMenu.gameObject.AddComponent<Animator>();
            var show = Child(pauseMenu.gameObject, "Show");
            // The button stays visible under Show and opens the menu through its Open property.
            var pauseButton = Button(show, "PauseButton", new Vector3(0f, -1f, 3f), () => pauseMenu.Open = true);
            var menu = Child(show, "Menu");
            // Resume sits under Menu, so it is active only while menuClip shows Menu.
            Button(menu, "Resume", new Vector3(0f, -0.6f, 2.5f), pauseMenu.PressedResume);
            // Menu is active only while the Animator's "MenuOn" bool is on; with no CanvasGroup
            // and no events, this clip only shows and hides.
            var menuClip = pauseMenu.gameObject.AddComponent<StandInClip>();
            menuClip.Animator = animator;
            menuClip.ShowWhile = new[] { "MenuOn" };
            menuClip.Shows = menu;
            // Once "CountDown" is set, the clip resets it and, 3 seconds later, sends
            // "CountDownComplete" to the pause menu's object.
            var countDown = pauseMenu.gameObject.AddComponent<StandInClip>();
            countDown.Animator = animator;
            countDown.Trigger = "CountDown";
            countDown.TriggerEvent = "CountDownComplete";
            countDown.Seconds = 3f;
            // The menu's fields are set by name; its one canvas is on Show.
            Host.Set(pauseMenu, "canvases", new[] { show.AddComponent<Canvas>() });
            Host.Set(pauseMenu, "showGameObject", show);
            Host.Set(pauseMenu, "pauseMenuAnimator", animator);
            Host.Set(pauseMenu, "pauseButtonTransform", pauseButton.transform);

            // The tag lets Camera.main find this camera, which the look command turns toward
            // objects.
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();

            Host.Set(applicationManager.UIManager, "pauseMenu", pauseMenu);

            var cardBoard = ScriptableObject.CreateInstance<CardBoardInputConfiguration>();
            // Escape becomes the Cardboard back button, so the command "key Escape" presses it.
            Host.Set(Host.Get<KeyCodeInputData>(cardBoard, "backButtonKeyCode"), "keyCode", KeyCode.Escape);
            Host.Set(Host.Get<InputConfigurations>(applicationManager.InputManager, "inputConfigurations"), "cardBoard", cardBoard);

            // Game 0 is Home, with InitialLoading named as its loading scene; game 1 has two
            // levels, and index 0 and 1 both load the Level scene.
            applicationManager.GameDataLoader.gameDatas = new[]
            {
                new GameData { levelDatas = new[] { new LevelData { loadingSceneName = "InitialLoading", sceneName = Home } } },
                new GameData { levelDatas = new[] { new LevelData { sceneName = Level }, new LevelData { sceneName = Level } } }
            };
        }

        private static void BuildInitialLoading()
        {
            var canvas = new GameObject("InitialLoadingCanvas").AddComponent<InitialLoadingCanvas>();
            // The canvas fades in only while both "On" and "Loading" are on.
            FadeClip(canvas, "On", "Loading");
        }

        private static void BuildLoadGame()
        {
            var clip = FadeClip(new GameObject("LoadGameMenu").AddComponent<LoadGameMenu>(), "On", "Loading");
            // Besides fading, this menu sends its intro message once it has been shown for Seconds
            // and its outro message when either bool goes off.
            clip.IntroEvent = "SendFinishedTransitionIn";
            clip.OutroEvent = "SendStartedTransitionOut";
        }

        private static void BuildHome()
        {
            var gameManager = new GameObject("GameManager").AddComponent<GameManager>();
            Host.Set(gameManager, "reticlePrefab", ReticlePrefab());
            // Home allows no pause menu; Play starts game 1 at level 0.
            gameManager.PauseSettings.AllowPauseMenu = false;
            Button(null, "Play", new Vector3(1f, 0f, 3f), () => gameManager.ApplicationManager.LoadGame(1, 0));
        }

        private static void BuildLevel()
        {
            // DemoGameManager keeps a score and starts the timer, unlike Home's plain GameManager.
            var gameManager = new GameObject("GameManager").AddComponent<DemoGameManager>();
            Host.Set(gameManager, "reticlePrefab", ReticlePrefab());
            Button(null, "Quit", new Vector3(1f, 0f, 3f), gameManager.GameQuit);
        }

        private static void BuildEndGame()
        {
            var root = new GameObject("EndGame");
            var camera = Child(root, "EndGameCamera").AddComponent<Camera>();
            var scoringMenu = Child(root, "ScoringMenu").AddComponent<ScoringMenu>();
            var animator = scoringMenu.gameObject.AddComponent<Animator>();
            // "On" is set while building, so the clip shows from its first Update and sends
            // SendFinishedTransitionIn after the default 0.5 seconds.
            animator.SetBool(Animator.StringToHash("On"), true);
            var clip = scoringMenu.gameObject.AddComponent<StandInClip>();
            clip.Animator = animator;
            clip.ShowWhile = new[] { "On" };
            clip.IntroEvent = "SendFinishedTransitionIn";
            clip.OutroEvent = "SendStartedTransitionOut";
            var playerSpace = Child(root, "PlayerSpace").AddComponent<PlayerSpace>();
            Host.Set(scoringMenu, "reticlePrefab", ReticlePrefab());
            // The reticle is aimed through EndGameCamera, not the main camera.
            Host.Set(scoringMenu, "reticleCamera", camera);
            Host.Set(scoringMenu, "playerSpace", playerSpace);

            // Each button first turns "On" off, so the clip sends SendStartedTransitionOut on its
            // next Update, then calls the menu action.
            Action close = () => animator.SetBool(Animator.StringToHash("On"), false);
            Button(playerSpace.gameObject, "Home", new Vector3(-1f, 1f, 3f), () => { close(); scoringMenu.Home(); });
            Button(playerSpace.gameObject, "Next", new Vector3(0f, 1f, 3f), () => { close(); scoringMenu.NextGame(); });
            Button(playerSpace.gameObject, "Retry", new Vector3(1f, 1f, 3f), () => { close(); scoringMenu.Retry(); });
        }

        private static StandInClip FadeClip(TransitionMenu menu, params string[] showWhile)
        {
            var canvasGroup = menu.gameObject.AddComponent<CanvasGroup>();
            // Alpha starts at 0 and StandInClip adds deltaTime / Seconds each frame: with the
            // default 0.5 s and 1/60 s frames that is 1/30 a frame, full after 30 frames, the same
            // frame the intro message goes out.
            canvasGroup.alpha = 0f;
            Host.Set(menu, "backgroundCanvasGroup", canvasGroup);
            var clip = menu.gameObject.AddComponent<StandInClip>();
            // The clip reads the bools in showWhile from the menu's own Animator.
            clip.Animator = menu.GetComponent<Animator>();
            clip.CanvasGroup = canvasGroup;
            clip.ShowWhile = showWhile;
            return clip;
        }

        internal static Reticle ReticlePrefab()
        {
            var reticle = Host.Prefab("Reticle").AddComponent<Reticle>();
            Host.Set(reticle, "imageComponent", Child(reticle.gameObject, "Image").AddComponent<Image>());
            // The reticle's defaultDistance is 2 and its decayRate 0.5.
            Host.Set(reticle, "defaultDistance", 2f);
            Host.Set(reticle, "decayRate", 0.5f);
            return reticle;
        }

        /// <summary>
        /// A gaze button: a collider that the reticle finds, with a localized label.
        /// </summary>
        private static GameObject Button(GameObject parent, string name, Vector3 position, Action onClick)
        {
            // With no parent the button is a root object of the scene.
            var button = parent == null ? new GameObject(name) : Child(parent, name);
            button.transform.localPosition = position;
            // The collider, 0.8 by 0.4 by 0.1, is what the reticle finds.
            button.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.4f, 0.1f);
            button.AddComponent<Button>().onClick.AddListener(() => onClick());
            // The label's term is the button's name, so every name passed here needs a term in the
            // language source.
            button.AddComponent<Localize>().Term = name;
            return button;
        }

        private static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            // worldPositionStays false keeps the child's local position as it is, relative to the
            // new parent.
            child.transform.SetParent(parent.transform, false);
            return child;
        }
    }
}
