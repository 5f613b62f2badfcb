/*
 * Finds components on a GameObject by interface type, logging an error and returning nothing for
 * non-interface type arguments. Only the object's own components are scanned, not its children.
 */
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

namespace LannoLor
{
    internal static class GameObjectExtensions
    {
        public static T GetInterface<T>(this GameObject inObj)
            where T : class
        {
            if (!typeof(T).IsInterface)
            {
                Debug.LogErrorFormat("\"{0}\" is not an actual interface!", typeof(T));

                return default;
            }

            // OfType keeps components implementing T; FirstOrDefault returns null when none match,
            // taking them in GetComponents order.
            return inObj.GetComponents<Component>().OfType<T>().FirstOrDefault();
        }

        internal static IEnumerable<T> GetInterfaces<T>(this GameObject inObj)
            where T : class
        {
            if (!typeof(T).IsInterface)
            {
                Debug.LogErrorFormat("\"{0}\" is not an actual interface!", typeof(T));

                return Enumerable.Empty<T>();
            }

            // The component array is fetched now, but filtering is deferred until the sequence is
            // enumerated.
            return inObj.GetComponents<Component>().OfType<T>();
        }
    }
}
