/*
 * Stores a float min and max for a field plus optional min and max path strings, all read-only
 * after construction.
 */
using UnityEngine;

namespace LannoLor.Attributes
{
    public class PropertyRangeAttribute : PropertyAttribute
    {
        /// <summary>
        /// PlayerSpace passes paths starting with a dot, each naming a sibling field.
        /// </summary>
        internal readonly string MinPath;
        internal readonly string MaxPath;
        internal readonly float Min;
        internal readonly float Max;

        public PropertyRangeAttribute(float min, float max, string minPath = null, string maxPath = null)
        {
            MinPath = minPath;
            MaxPath = maxPath;

            Min = min;
            Max = max;
        }
    }
}
