/*
 * Stand-in for Unity's Android player class (com.unity3d.player.UnityPlayer): the current activity.
 */
using android.app;

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static Activity currentActivity = new Activity();
    }
}
