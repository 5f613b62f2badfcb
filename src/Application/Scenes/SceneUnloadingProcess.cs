/*
 * Unloads a scene asynchronously. Once Unity reports it unloaded, it releases unused assets and
 * then marks the process finished.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LannoLor.Application.Scenes
{
	internal sealed class SceneUnloadingProcess : SceneProcess
	{
		private bool registered;
		private AsyncOperation unloadProcess;
		private Scene unloadedScene;

		internal SceneUnloadingProcess(ApplicationManager applicationManager, [NotNull] string sceneName, [CanBeNull] Action<Scene> onSceneUnLoadedAction, [NotNull] Action<Scene> onFinishedAction) : base(applicationManager, sceneName, false, onSceneUnLoadedAction, onFinishedAction, false)
		{
			Register = true;
			Process = SceneManager.UnloadSceneAsync(SceneName);
		}

		protected override bool Register
		{
			get
			{
				return registered;
			}
			set
			{
				if(value)
				{
					if(registered) return;
					SceneManager.sceneUnloaded += SceneUnloaded;
				}
				else
				{
					if(!registered) return;
					SceneManager.sceneUnloaded -= SceneUnloaded;
				}
				registered = value;
			}
		}

		protected override void OnUpdate()
		{
			// Polls the asset release started in SceneUnloaded, not the scene unload itself.
			if(unloadProcess == null || !unloadProcess.isDone) return;
			unloadProcess = null;
			GC.Collect();
			// Records the scene captured when the unload was reported; its isLoaded is false,
			// which matches an unload.
			TryToRecordSceneProcessFinished(unloadedScene);
			SendDoneIfFinished();
		}

		private void SceneUnloaded(Scene scene)
		{
			if(!IsSceneWorkingOn(scene.name)) return;
			unloadedScene = scene;
			// Keeps the scene, then starts releasing assets that are no longer referenced, for
			// OnUpdate to poll.
			unloadProcess = Resources.UnloadUnusedAssets();
		}
	}
}
