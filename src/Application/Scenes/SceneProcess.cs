/*
 * Shared base for one additive scene load or unload. The constructor subscribes the subclass's
 * OnUpdate to ApplicationManager updates, and the subclass starts the AsyncOperation in Process.
 * When Unity reports the target scene, TryToRecordSceneProcessFinished stops listening, optionally
 * makes the scene active and fires the first callback. SendDoneIfFinished fires the second
 * callback once, when isLoaded matches the kind of process and the operation is done. Dispose
 * removes the update and scene subscriptions.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LannoLor.Application.Scenes
{
	internal abstract class SceneProcess : IDisposable
	{
		private readonly bool activeScene;
		private readonly bool shouldLoad;

		protected AsyncOperation Process;

		private bool disposed;

		private ApplicationManager applicationManager;

		private Action<Scene> onSceneManagerFinished;
		private Action<Scene> onFinished;

		protected abstract bool Register { get; set; }

		protected abstract void OnUpdate();

		protected SceneProcess(ApplicationManager processApplicationManager, [NotNull] string sceneName, bool makeActiveScene, [CanBeNull] Action<Scene> sceneManagerFinishedAction, [NotNull] Action<Scene> finishedAction, bool load)
		{
			activeScene = makeActiveScene;
			shouldLoad = load;
			processApplicationManager.OnUpdate += OnUpdate;

			applicationManager = processApplicationManager;
			SceneName = sceneName;

			onSceneManagerFinished = sceneManagerFinishedAction;
			onFinished = finishedAction;
		}
		internal string SceneName { get; private set; }

		protected bool SceneManagerFinished { get; private set; }
		protected Scene CurrentScene { get; private set; }

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		protected virtual void Dispose(bool disposing)
		{
			if(disposed) return;
			if(disposing)
			{
				if(applicationManager != null)
				{
					applicationManager.OnUpdate -= OnUpdate;
				}
				// Register is abstract; each subclass removes its SceneManager handler when it is
				// set to false.
				Register = false;
			}
			applicationManager = null;
			SceneName = null;
			onSceneManagerFinished = null;
			onFinished = null;
			disposed = true;
		}

		protected bool SendDoneIfFinished()
		{
			// For a load isLoaded must be true, and for an unload it must be false.
			if(!SceneManagerFinished || CurrentScene.isLoaded != shouldLoad)
			{
				return false;
			}
			if(onFinished == null)
			{
				return false;
			}

			if(!Process.isDone) return false;

			// Cleared before invoking, so the finished callback runs at most once.
			var finishedAction = onFinished;
			onFinished = null;
			finishedAction(CurrentScene);
			return true;
		}
		protected bool IsSceneWorkingOn(string sceneName)
		{
			return string.Equals(sceneName, SceneName, StringComparison.Ordinal);
		}
		protected void TryToRecordSceneProcessFinished(Scene scene)
		{
			Register = false;
			if(activeScene)
			{
				SceneManager.SetActiveScene(scene);
			}

			SceneManagerFinished = true;
			CurrentScene = scene;
			if(onSceneManagerFinished != null)
			{
				onSceneManagerFinished(CurrentScene);
			}
		}

		~SceneProcess() 
		{
			// Runs only when the object was not disposed; it skips unsubscribing and only drops
			// references.
			Dispose(false);
		}
	}
}
