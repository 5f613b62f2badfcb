/*
 * Shows a load-game screen that stays up for at least five seconds before finishing its transition
 * in. It then reports the end of the transition out once the background is fully transparent.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace LannoLor.Application.UI.Loading
{
	[RequireComponent(typeof(Animator))]
	public class LoadGameMenu : TransitionMenu
	{
		[UsedImplicitly, SerializeField]
		CanvasGroup backgroundCanvasGroup;

		Animator animator;
		float timeAlive;

		static class AnimatorHash
		{
			internal static readonly int On = Animator.StringToHash("On");
			internal static readonly int Loading = Animator.StringToHash("Loading");
		}

		protected override bool Showing
		{
			set
			{
				animator.SetBool(AnimatorHash.On, base.Showing = value);
				animator.SetBool(AnimatorHash.Loading, value);
			}
		}

		protected override bool CanTransitionOut
		{
			set
			{
				if (CanTransitionOut == value) { return; }
				base.CanTransitionOut = value;
				// Any change of CanTransitionOut, in either direction, clears the Loading flag.
				animator.SetBool(AnimatorHash.Loading, false);
			}
		}

		protected override void Awake()
		{
			base.Awake();
			animator = GetComponent<Animator>();
		}

		void Update()
		{
			if (WaitingToTransitionIn && CanTransitionOut)
			{
				// timeAlive grows only while both flags hold and is never reset, so the five
				// seconds are totalled across those frames.
				if ((timeAlive += UnityEngine.Time.deltaTime) < 5f)
				{
					return;
				}

				SendFinishedTransitionIn();
				return;
			}

			if (!WaitingToFinishTransitionOut)
			{
				return;
			}
			// Alpha within float.Epsilon of zero counts as fully faded.
			if (Mathf.Abs(backgroundCanvasGroup.alpha) >= float.Epsilon)
			{
				return;
			}

			SendFinishedTransitionOut();
		}
	}
}
