/*
 * Posts scores to Google Play Games leaderboards. The score and the androidLeaderboard ID are
 * stored in two properties. The code then makes sure the user is signed in, retrying the same step
 * after a successful sign-in, reports the score, and shows the leaderboard UI if the report
 * succeeds. Awake starts a sign-in with no follow-up action.
 */
namespace Sakura.Core.Extras.Leaderboards
{
    public class LeaderboardsManager : Singleton<LeaderboardsManager>
    {
        /// <summary>
        /// The callbacks take no parameters, so these properties carry the score and the
        /// leaderboard ID between steps.
        /// </summary>
        private string MobileLeaderBoardToShow
        {
            get; set;
        }
        private long MobileScoreToPost
        {
            get; set;
        }

        private void Awake()
        {
            SocialLogin();
        }

        /// <summary>
        /// Every post goes through the mobile path, which reads only androidLeaderboard.
        /// </summary>
        public void AttemptToPostScore(long score, LeaderboardSO leaderboard)
        {
            AttemptToPostScore_Mobile(score, leaderboard);
        }

        // Mobile / Desktop
        private void AttemptToPostScore_Mobile(long score, LeaderboardSO leaderboard)
        {
            SetLeaderBoard_Mobile(score, leaderboard);

            PostLeaderBoardScore();
        }

        private void SetLeaderBoard_Mobile(long score, LeaderboardSO leaderboard)
        {
            MobileScoreToPost = score;
            MobileLeaderBoardToShow = leaderboard.androidLeaderboard;
        }

        private bool IsSocialLoggedIn()
        {
            return GooglePlayGames.PlayGamesPlatform.Instance.localUser.authenticated;
        }

        private void ReportLeaderboardScore()
        {
            GooglePlayGames.PlayGamesPlatform.Instance.ReportScore(MobileScoreToPost, MobileLeaderBoardToShow, PostLeaderboardCallback);
        }

        private void PostLeaderBoardScore()
        {
            // If the user is not signed in, the method runs again after a successful sign-in. If
            // the sign-in fails, nothing is posted.
            if (!IsSocialLoggedIn())
            {
                SocialLogin(PostLeaderBoardScore);
                return;
            }
            ReportScore();
        }

        private void ReportScore()
        {
            GooglePlayGames.PlayGamesPlatform.Instance.ReportScore(MobileScoreToPost, MobileLeaderBoardToShow, PostLeaderboardCallback);
        }

        private void PostLeaderboardCallback(bool success)
        {
            // The leaderboard UI opens only after a successful report.
            if (success)
            {
                AttemptToShowLeaderboard();
                return;
            }
            else
            {
                return;
            }
        }

        private void AttemptToShowLeaderboard()
        {
            // Uses the same sign-in-then-retry pattern as PostLeaderBoardScore.
            if (!IsSocialLoggedIn())
            {
                SocialLogin(AttemptToShowLeaderboard);
                return;
            }
            ShowLeaderboard();
        }

        private void ShowLeaderboard()
        {
            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI((MobileLeaderBoardToShow));
        }
        
        /// <summary>
        /// Authenticate reports the result to the lambda. OnSuccess runs only on success, and a
        /// failure is dropped without any message.
        /// </summary>
        private void SocialLogin(System.Action OnSuccess = null)
        {
            GooglePlayGames.PlayGamesPlatform.Instance.Authenticate((success) =>
            {
                if (success && OnSuccess != null)
                {
                    // Login Successful.
                    OnSuccess();
                    return;
                }
            });
        }
    }
}
