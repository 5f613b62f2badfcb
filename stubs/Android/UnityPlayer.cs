// Stand-in for the Java class com.unity3d.player.UnityPlayer and its current activity, which records moveTaskToBack.
namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        public static Activity currentActivity = new Activity();
    }

    public sealed class Activity
    {
        public int MovedTaskToBack { get; private set; }

        public bool moveTaskToBack(bool nonRoot)
        {
            MovedTaskToBack++;
            return true;
        }
    }
}
