/*
 * Shares one do-nothing Action for callers needing a non-null callback.
 */
using System;

namespace LannoLor
{
    internal static class ActionExtensions
    {
        internal static readonly Action Default = () => {};
    }
}
