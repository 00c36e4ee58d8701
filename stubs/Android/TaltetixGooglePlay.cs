// Stand-in for com.taltetix.google.TaltetixGooglePlay (the Java proxy to Google Play games):
// sign-in state and cloud slots live in memory; answers go to the TaltetixListener object the way
// the service's callbacks would; views print, and every call is kept in `calls`.
using System;
using System.Collections.Generic;
using com.unity3d.player;

namespace com.taltetix.google {
    public class TaltetixGooglePlay {
        // Static, so they outlive the proxy object.
        static bool signedIn;
        static Dictionary<int, string> slots = new Dictionary<int, string>();

        public static List<string> calls = new List<string>();

        static void Received( string call, string shown ) {
            calls.Add( call );
            if ( shown != null ) {
                Console.WriteLine( "[google play] " + shown );
            }
        }

        static void Answer( string method, string message ) {
            UnityPlayer.UnitySendMessage( "TaltetixListener", method, message );
        }

        public void init( object activity ) { Received( "init", null ); }

        public bool hasAuthorised() {
            Received( "hasAuthorised", null );
            return signedIn;
        }

        public void showLeaderBoards( string leaderBoardId ) { Received( "showLeaderBoards " + leaderBoardId, "leaderboard " + leaderBoardId ); }
        public void showAllLeaderBoards() { Received( "showAllLeaderBoards", "all leaderboards" ); }
        public void showAchievements() { Received( "showAchievements", "achievements" ); }
        public void submitScore( string leaderboardId, long score ) {
            Received( "submitScore " + leaderboardId + " " + score, "score " + score + " submitted to " + leaderboardId );
        }
        public void unlockAchievement( string achievementId ) { Received( "unlockAchievement " + achievementId, "achievement " + achievementId + " unlocked" ); }

        public void saveToCloud( int keyNum, string data ) {
            Received( "saveToCloud " + keyNum, "saved to cloud slot " + keyNum );
            slots[ keyNum ] = data;
        }

        /// <summary>Answers OnGoogleCloudLoadResult "1|data" or "0|reason".</summary>
        public void loadFromCloud( int keyNum ) {
            Received( "loadFromCloud " + keyNum, null );
            string data;
            if ( slots.TryGetValue( keyNum, out data ) ) {
                Answer( "OnGoogleCloudLoadResult", "1|" + data );
            } else {
                Answer( "OnGoogleCloudLoadResult", "0|no data in slot " + keyNum );
            }
        }

        public void signIn() {
            Received( "signIn", "signed in" );
            signedIn = true;
            Answer( "OnGoogleAuthResult", "success" );
        }

        public void signOut() {
            Received( "signOut", null );
            if ( signedIn ) {
                signedIn = false;
                Console.WriteLine( "[google play] signed out" );
                Answer( "OnGoogleAuthResult", "signedout" );
            } else {
                Answer( "OnGoogleAuthResult", "error:not signed in" );
            }
        }
    }
}
