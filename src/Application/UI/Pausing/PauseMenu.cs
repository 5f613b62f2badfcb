/*
 * Base pause menu that positions the player's pause UI through PlayerSpace according to a mode.
 * Awake fetches PlayerSpace and copies the inspector defaults into the current button, hover and
 * menu settings. Setting Mode then copies the matching settings into PlayerSpace and moves the
 * pause button. Open mirrors its state to the ApplicationManager's UI manager, so
 * ApplicationManager must be assigned before Open changes.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace LannoLor.Application.UI.Pausing
{
	/// <summary>
	/// Base class for a Pause menu to use with the application.
	/// </summary>
	[RequireComponent(typeof(PlayerSpace))]
	public abstract class PauseMenu : MonoBehaviour
	{
		[UsedImplicitly, SerializeField]
		ModeSettings defaultButtonSettings = new ModeSettings();
		[UsedImplicitly, SerializeField]
		ModeSettings defaultButtonHoverSettings = new ModeSettings
		{
			SmoothInSpeed = 0f,
			SmoothOutSpeed = 0f
		};
		[UsedImplicitly, SerializeField]
		ModeSettings defaultMenuSettings = new ModeSettings
		{
			MatchCameraZAxisOrientation = false,
			MinDegreesOffCamera = 24f,
			MaxDegreesOffCamera = 100,
			SmoothInSpeed = 2f,
			SmoothOutSpeed = 100f
		};

		[UsedImplicitly, SerializeField]
		Transform pauseButtonTransform;

		PauseMode mode;
		bool open;
		ModeSettings buttonSettings;
		ModeSettings buttonHoverSettings;
		ModeSettings menuSettings;
		
		public PauseMode Mode
		{
			get
			{
				return mode;
			}
			set
			{
				mode = value;
				// Reapplies even when the mode is unchanged, and needs Awake to have run so that
				// PlayerSpace is set.
				ApplyCurrentModeSettings();
			}
		}

		public virtual bool Open
		{
			get
			{
				return open;
			}
			set
			{
				// Unchanged values return early and never reach ApplicationManager.
				if (open == value) { return; }
				open = value;
				ApplicationManager.UIManager.IsPauseMenuOpen = value;
			}
		}

		public abstract bool Show { get; internal set; }
		public ApplicationManager ApplicationManager { get; internal set; }
		public PlayerSpace PlayerSpace { get; private set; }

		internal ModeSettings ButtonSettings
		{
			get
			{
				return buttonSettings;
			}
			set
			{
				// Assigning null falls back to the inspector default for this mode.
				buttonSettings = value ?? defaultButtonSettings;
			}
		}
		internal ModeSettings ButtonHoverSettings
		{
			get
			{
				return buttonHoverSettings;
			}
			set
			{
				buttonHoverSettings = value ?? defaultButtonHoverSettings;
			}
		}
		internal ModeSettings MenuSettings
		{
			get
			{
				return menuSettings;
			}
			set
			{
				menuSettings = value ?? defaultMenuSettings;
			}
		}

		/// <summary>
		/// Sets the default settings.
		/// </summary>
		protected virtual void Awake()
		{
			PlayerSpace = GetComponent<PlayerSpace>();
			
			ButtonSettings = defaultButtonSettings;
			ButtonHoverSettings = defaultButtonHoverSettings;
			MenuSettings = defaultMenuSettings;
		}

		internal void ApplyCurrentModeSettings()
		{
			switch (mode)
			{
				case PauseMode.Button:
					ApplyModeSettings(ButtonSettings);
					break;
				case PauseMode.ButtonHover:
					ApplyModeSettings(ButtonHoverSettings);
					break;
				case PauseMode.Menu:
					ApplyModeSettings(MenuSettings);
					break;
				default:
					// Only the three defined modes are valid; any other value cast to PauseMode
					// throws.
					throw new ArgumentOutOfRangeException();
			}
		}

		void ApplyModeSettings(ModeSettings modeSettings)
		{
			PlayerSpace.MatchCameraZAxisOrientation = modeSettings.MatchCameraZAxisOrientation;
			PlayerSpace.MinDegreesOffCamera = modeSettings.MinDegreesOffCamera;
			PlayerSpace.MaxDegreesOffCamera = modeSettings.MaxDegreesOffCamera;
			PlayerSpace.SmoothInSpeed = modeSettings.SmoothInSpeed;
			PlayerSpace.SmoothOutSpeed = modeSettings.SmoothOutSpeed;
			// Copied as is, null included.
			PlayerSpace.TargetParent = modeSettings.TargetParentTransform;

			// The button's pose comes from the same settings, by default (0, -0.75, 0) with a 25°
			// tilt about x.
			pauseButtonTransform.localPosition = modeSettings.ButtonLocalPosition;
			pauseButtonTransform.localEulerAngles = modeSettings.ButtonLocalEulerAngles;
		}
	}
}
