/*
 * Drives a pause menu's animator from its open and shown state and plays a countdown on resume.
 * While the menu is shown, Update points every listed canvas at the current main camera whenever
 * that camera changes.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace LannoLor.Application.UI.Pausing
{
	/// <summary>
	/// Animates the pause menu and its countdown.
	/// </summary>
	public class AnimatedPauseMenu : PauseMenu
	{
		private static class AnimatorHash
		{
			internal static readonly int ButtonOn = Animator.StringToHash("ButtonOn");
			internal static readonly int MenuOn = Animator.StringToHash("MenuOn");
			internal static readonly int CountDown = Animator.StringToHash("CountDown");
		}
		
		[SerializeField, UsedImplicitly]
		Canvas[] canvases;
		[SerializeField, UsedImplicitly]
		GameObject showGameObject;
		[SerializeField, UsedImplicitly]
		Animator pauseMenuAnimator;
		
		Camera targetCamera;

		[UsedImplicitly]
		public override bool Open
		{
			set
			{
				base.Open = value;
				// The animator is updated even when the base ignores an unchanged value.
				pauseMenuAnimator.SetBool(AnimatorHash.ButtonOn, !Open);
				pauseMenuAnimator.SetBool(AnimatorHash.MenuOn, Open);
			}
		}

		public override bool Show
		{
			get
			{
				return showGameObject.activeInHierarchy;
			}
			internal set
			{
				if (Show == value) { return; }

				showGameObject.SetActive(value);

				if (!value) { return; }
				// Becoming visible always starts with the menu closed, which shows the pause
				// button.
				Open = false;
			}
		}

		[UsedImplicitly]
		public void PressedResume()
		{
			pauseMenuAnimator.SetBool(AnimatorHash.ButtonOn, false);
			pauseMenuAnimator.SetBool(AnimatorHash.MenuOn, false);
			// Open stays true until CountDownComplete runs after the countdown.
			pauseMenuAnimator.SetTrigger(AnimatorHash.CountDown);
		}

		/// <summary>
		/// Called by the Pause Menu itself.
		/// </summary>
		[UsedImplicitly]
		public void CountDownComplete()
		{
			Open = false;
		}

		protected override void Awake()
		{
			base.Awake();
		}

		void Update()
		{
			if (!Show)
			{
				return;
			}

			var newTargetCamera = UnityEngine.Camera.main;
			if (targetCamera == newTargetCamera)
			{
				return;
			}

			var length = canvases.Length;
			for (var index = 0; index < length; index++)
			{
				// targetCamera caches the last camera assigned, so the canvases are rewritten only
				// when the main camera changes.
				canvases[index].worldCamera = targetCamera = newTargetCamera;
			}
		}
	}
}
