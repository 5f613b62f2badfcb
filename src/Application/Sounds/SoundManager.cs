/*
 * Subscribes to the ApplicationManager's destroy event on awake and unsubscribes when that event
 * fires.
 */
namespace LannoLor.Application.Sounds
{
	internal sealed class SoundManager : BaseManager
	{
		internal override void OnAwake(ApplicationManager applicationManager)
		{
			base.OnAwake(applicationManager);

			ApplicationManager.DoOnDestroy += DoOnDestroy;
		}
		private void DoOnDestroy()
		{
			ApplicationManager.DoOnDestroy -= DoOnDestroy;
		}

		private static void PauseAudio()
		{
			
		}

		private static void ChangeFXVolume()
		{
			
		}
	}
}
