/*
 * An asset holding one leaderboard's IDs: strings for Android and iOS and an integer for Steam.
 */
using UnityEngine;

namespace Sakura.Core.Extras.Leaderboards
{
    [CreateAssetMenu(fileName = "__ Please Initialize The Leaderboard By Clicking On The Button In The Inspector.", menuName = "Extras/Leaderboard", order = 3)]
    public class LeaderboardSO : CustomScriptableObject
    {
        public string androidLeaderboard;
        public string iOSLeaderboard;
        public int steamLeaderboard;
    }
}
