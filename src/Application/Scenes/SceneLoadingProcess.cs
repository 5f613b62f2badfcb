/*
 * Loads a scene additively, holding its activation until loading reaches 0.9 progress and then
 * allowing it. When Unity reports that the named scene has loaded, every Localize component in it,
 * inactive ones included, is made to localize. The scene is then recorded as finished through the
 * base class. Each update first checks activation, then asks the base whether to send the finished
 * callback.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace LannoLor.Application.Scenes
{
	internal sealed class SceneLoadingProcess : SceneProcess
	{
		/// <summary>
		/// Static scratch lists filled by GetRootGameObjects and GetComponentsInChildren, and
		/// cleared after each scene.
		/// </summary>
		private static readonly List<GameObject> SceneRootGameObjects = new List<GameObject>();
		private static readonly List<Localize> SceneLocalizedObjects = new List<Localize>();

		private bool registered;

		internal SceneLoadingProcess(ApplicationManager applicationManager, [NotNull] string sceneName, bool makeActiveScene, [CanBeNull] Action<Scene> onSceneLoadedAction, [NotNull] Action<Scene> onFinishedAction) : base(applicationManager, sceneName, makeActiveScene, onSceneLoadedAction, onFinishedAction, true)
		{
			// Subscribes to sceneLoaded before starting the load so the loaded event cannot be
			// missed.
			Register = true;

			Process = SceneManager.LoadSceneAsync(SceneName, LoadSceneMode.Additive);
			Process.allowSceneActivation = false;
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
					SceneManager.sceneLoaded += SceneLoaded;
				}
				else
				{
					if(!registered) return;
					SceneManager.sceneLoaded -= SceneLoaded;
				}
				registered = value;
			}
		}

		protected override void OnUpdate()
		{
			if(!SceneActivated()) return;
			if(!SendDoneIfFinished()) return;
		}

		private bool SceneActivated()
		{
			if(Process.allowSceneActivation) return true;
			// While activation is held, Unity stops progress at 0.9, so reaching 0.9 means loading
			// is done and only activation is waiting.
			if(Process.progress < 0.9f) return false;
			return Process.allowSceneActivation = true;
		}
		private void SceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
		{
			// Ignores other scenes that finish loading meanwhile; names are compared
			// case-sensitively.
			if(!IsSceneWorkingOn(scene.name)) return;

			scene.GetRootGameObjects(SceneRootGameObjects);
			for(var i = 0; i < SceneRootGameObjects.Count; i++)
			{
				SceneRootGameObjects[i].GetComponentsInChildren(true, SceneLocalizedObjects);
				for(var j = 0; j < SceneLocalizedObjects.Count; j++)
				{
					SceneLocalizedObjects[j].OnLocalize(true);
				}
			}
			SceneLocalizedObjects.Clear();
			SceneRootGameObjects.Clear();

			TryToRecordSceneProcessFinished(scene);
		}
	}
}
