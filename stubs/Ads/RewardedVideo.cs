// Stand-in for the rewarded-video ad network (the StartApp ads SDK that StartApp_Script is named
// after): it plays nothing and reports every video as watched to its end.
using System;

namespace AdNetwork
{
    public static class RewardedVideo
    {
        // Calls onClosed(true) at once: the video was watched to its end.
        public static void Show(Action<bool> onClosed)
        {
            if (onClosed != null)
            {
                onClosed(true);
            }
        }
    }
}
