/*
 * Lets interface lookups start from any component by forwarding to the same lookups on its
 * GameObject.
 */
using System.Collections.Generic;

using UnityEngine;

namespace LannoLor
{
    internal static class ComponentExtensions
    {
        /// <summary>
        /// Yields the first match or null, exactly as the GameObject version does.
        /// </summary>
        internal static T GetInterface<T>(this Component component)
            where T : class
        {
            return component.gameObject.GetInterface<T>();
        }

        internal static IEnumerable<T> GetInterfaces<T>(this Component component)
            where T : class
        {
            return component.gameObject.GetInterfaces<T>();
        }
    }
}
