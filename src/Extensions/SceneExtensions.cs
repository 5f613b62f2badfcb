/*
 * Finds the first component of a type among a scene's root objects, either on the roots themselves
 * or anywhere below them. Both methods reuse one static list, filling it with the roots and
 * clearing it after the search.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace LannoLor
{
    internal static class SceneExtensions
    {
        /// <summary>
        /// Cleared after each search so no scene objects stay referenced between calls.
        /// </summary>
        private static readonly List<GameObject> SceneRootGameObjects = new List<GameObject>();

        internal static TComponent GetRootComponent<TComponent>(this Scene scene)
            where TComponent : Component
        {
            scene.GetRootGameObjects(SceneRootGameObjects);

            TComponent result = default;

            foreach (var rootGameObject in SceneRootGameObjects)
            {
                // Stops at the first root, in root order, holding the component; result stays null
                // when none do.
                if ((result = rootGameObject.GetComponent<TComponent>()) != null)
                    break;
            }

            SceneRootGameObjects.Clear();

            return result;
        }

        internal static TComponent GetRootComponentInChildren<TComponent>(this Scene scene)
            where TComponent : Component
        {
            scene.GetRootGameObjects(SceneRootGameObjects);

            TComponent result = default;

            foreach (var rootGameObject in SceneRootGameObjects)
            {
                // GetComponentInChildren checks the root before its descendants and, by default,
                // skips inactive objects.
                if ((result = rootGameObject.GetComponentInChildren<TComponent>()) != null)
                    break;
            }

            SceneRootGameObjects.Clear();

            return result;
        }
    }
}
