/*
 * Drives the first loading screen's animator and reports each transition stage from Update. The
 * menu finishes transitioning in once the ApplicationManager is set and its download is complete.
 * It then watches the background's alpha to report when the fade-out starts and when it ends.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace LannoLor.Application.UI.Loading
{
	/// <summary>
	/// Controls the animations for the loading menu at the beginning of the game.
	/// </summary>
	[RequireComponent(typeof(Animator))]
	internal class InitialLoadingCanvas : TransitionMenu
	{
		[UsedImplicitly, SerializeField]
		CanvasGroup backgroundCanvasGroup;

		Animator animator;

		[UsedImplicitly, SerializeField]
		float editorSpeed = 2f;
		[UsedImplicitly, SerializeField]
		float deviceSpeed = 1f;
		
		static class AnimatorHash
		{
			internal static readonly int On = Animator.StringToHash("On");
			internal static readonly int Loading = Animator.StringToHash("Loading");
		}
		
		protected override bool Showing
		{
			set
			{
				// The assignment yields value, so On and Loading always match base.Showing.
				animator.SetBool(AnimatorHash.On, base.Showing = value);
				animator.SetBool(AnimatorHash.Loading, value);
			}
		}

		protected override bool CanTransitionOut
		{
			set
			{
				// Repeated values are ignored, and only a change to true clears the target and
				// hides the menu.
				if (CanTransitionOut == value) { return; }
				base.CanTransitionOut = value;

				if (!value)
				{
					return;
				}

				TransitionGameObject = null;
				Showing = false;
			}
		}

		protected override void Awake()
		{
			base.Awake();
			animator = GetComponent<Animator>();
			animator.speed = UnityEngine.Application.isEditor ? editorSpeed : deviceSpeed;
		}

		void Update()
		{
			if (WaitingToTransitionIn)
			{
				if (ApplicationManager == null)
				{
					return;
				}
				if (!ApplicationManager.IsDownloadComplete)
				{
					return;
				}

				SendFinishedTransitionIn();
				return;
			}

			if (WaitingToStartTransitionOut)
			{
				// Alpha dropping below 0.95 means the fade-out animation has begun.
				if (backgroundCanvasGroup.alpha < .95f)
				{
					SendStartedTransitionOut();
				}
				return;
			}
			
			if (WaitingToFinishTransitionOut)
			{
				if (!(backgroundCanvasGroup.alpha <= 0f))
				{
					return;
				}

				SendFinishedTransitionOut();
				return;
			}
		}
	}
}
