using System;
using JetBrains.Annotations;
using LannoLor.Application.Game;
using LannoLor.Application.Game.Scoring;
using LannoLor.Application.Input;
using LannoLor.Application.Input.ReticleSystem;
using LannoLor.Application.Localization;
using LannoLor.Application.PlayerPrefs;
using LannoLor.Application.Sounds;
using LannoLor.Application.Systems;
using LannoLor.Application.Time;
using LannoLor.Application.UI;
using UnityEngine;

namespace LannoLor.Application
{
	/// <summary>
	/// The first object of the application, in the scene "ApplicationManager": starts the managers,
	/// hands Unity's messages on to them and loads the games.
	/// </summary>
	public sealed class ApplicationManager : MonoBehaviour
	{
		private readonly PlayerPrefsManager playerPrefsManager = new PlayerPrefsManager();
		private readonly SoundManager soundManager = new SoundManager();
		[SerializeField, UsedImplicitly] private SystemManager systemManager;
		[SerializeField, UsedImplicitly] private TimeManager timeManager;
		[SerializeField, UsedImplicitly] private LocalizationManager localizationManager;
		[SerializeField, UsedImplicitly] private InputManager inputManager;
		[SerializeField, UsedImplicitly] private UIManager uiManager;
		[SerializeField, UsedImplicitly] private GameDataLoader gameDataLoader;
		[SerializeField, UsedImplicitly] private ScoringManager scoringManager;

		/// <summary>
		/// These are raised without a null check, so each one must keep a non-null default handler.
		/// </summary>
		public event Action OnUpdate = ActionExtensions.Default;
		public event Action OnStart = ActionExtensions.Default;
		public event Action DoOnDestroy = ActionExtensions.Default;
		/// <summary>
		/// An empty handler stays subscribed, so raising works even when no other subscriber is
		/// left.
		/// </summary>
		public event Action<bool> ApplicationPause = pauseStatus => { };
		public event Action<bool> OnFocus = hasFocus => { };

		public PlayerPrefsManager PlayerPrefsManager => playerPrefsManager;
		public LocalizationManager LocalizationManager => localizationManager;
		public TimeManager TimeManager => timeManager;
		public InputManager InputManager => inputManager;
		public ScoringManager ScoringManager => scoringManager;
		internal SystemManager SystemManager => systemManager;
		internal UIManager UIManager => uiManager;
		internal GameDataLoader GameDataLoader => gameDataLoader;

		public ActiveLevel ActiveLevel { get; } = new ActiveLevel();

		public ReticleInputModule ReticleInputModule { get; private set; }

		/// <summary>
		/// Nothing is downloaded: true once the application has started.
		/// </summary>
		public bool IsDownloadComplete { get; private set; }

		public void LoadGame(int gameIndex, int levelIndex)
		{
			gameDataLoader.LoadGame(gameIndex, levelIndex);
		}

		public void RetryLevel()
		{
			// ActiveLevel is only updated through its internal setters, so this repeats whatever
			// game and level were last recorded there.
			LoadGame(ActiveLevel.GameIndex, ActiveLevel.LevelIndex);
		}

		public void LoadDefaultScene()
		{
			// Game 0, level 0 is the default; Start loads it once the managers are started.
			LoadGame(0, 0);
		}

		private void Awake()
		{
			// Set first, so the managers' OnAwake calls and any GameManager can already reach this
			// instance.
			GameManager.applicationManager = this;
			// Passing true also finds the module on an inactive child; the property stays null if
			// there is none.
			ReticleInputModule = GetComponentInChildren<ReticleInputModule>(true);

			// The managers are woken in this order, each given this instance before use.
			playerPrefsManager.OnAwake(this);
			soundManager.OnAwake(this);
			systemManager.OnAwake(this);
			timeManager.OnAwake(this);
			localizationManager.OnAwake(this);
			// Before the InputManager, whose input the UIManager lets go of when the application is destroyed.
			uiManager.OnAwake(this);
			inputManager.OnAwake(this);
			gameDataLoader.OnAwake(this);
			scoringManager.OnAwake(this);
		}

		private void Start()
		{
			// Start handlers run while IsDownloadComplete is still false; the default scene is
			// loaded only after it turns true.
			OnStart();
			IsDownloadComplete = true;
			LoadDefaultScene();
		}

		private void Update()
		{
			OnUpdate();
		}

		private void OnApplicationPause(bool pauseStatus)
		{
			ApplicationPause(pauseStatus);
		}

		private void OnApplicationFocus(bool hasFocus)
		{
			OnFocus(hasFocus);
		}

		private void OnDestroy()
		{
			DoOnDestroy();
		}
	}
}
