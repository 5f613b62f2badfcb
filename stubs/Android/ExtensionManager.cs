// Stand-in for the Java class com.lannolor.androidextensions.ExtensionManager of the project's Android plug-in:
// the device's table of granted permissions, which RequestPermission grants and HavePermission reads.
using System.Collections.Generic;

namespace com.lannolor.androidextensions
{
    public static class ExtensionManager
    {
        public static readonly HashSet<int> GrantedPermissions = new HashSet<int>();

        public static bool InitializeExtensions(object activity, string gameObjectName) => activity != null && !string.IsNullOrEmpty(gameObjectName);

        public static bool HavePermission(int permission) => GrantedPermissions.Contains(permission);

        public static void RequestPermission(int permission) => GrantedPermissions.Add(permission);
    }
}
