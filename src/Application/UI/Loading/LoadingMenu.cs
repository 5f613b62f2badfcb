using JetBrains.Annotations;

namespace LannoLor.Application.UI.Loading
{
	/// <summary>
	/// Implements the core methods of a loading menu.
	/// </summary>
	public abstract class LoadingMenu : TransitionMenuWithInput
	{
		/// <summary>
		/// Called after successfully going back to the home level
		/// </summary>
		protected abstract void OnFinishedGoingHome();
		
		[UsedImplicitly]
		public virtual void Home()
		{
			// Calls are ignored unless the menu is waiting to start its transition out.
			if (!WaitingToStartTransitionOut)
			{
				return;
			}

			ButtonsAllowed = false;
			GoingHome = true;

			CanTransitionOut = false;

			// Clean up
			ApplicationManager.GameDataLoader.UnloadGame(UnloadedNotStartedLevelFinishedAction);
		}

		void UnloadedNotStartedLevelFinishedAction()
		{
			// Subscribe before loading so the event is caught even if LoadGame raises it at once.
			ApplicationManager.GameDataLoader.NewGameLevelLoaded += HomeLoaded;
			ApplicationManager.LoadGame(0, 0);
		}

		void HomeLoaded(Game.GameData gameData)
		{
			// One-shot handler. Later level loads must not call OnFinishedGoingHome again.
			ApplicationManager.GameDataLoader.NewGameLevelLoaded -= HomeLoaded;
			OnFinishedGoingHome();
		}
	}
}
