// Stand-in for com.androidads.ad.TaltetixAd4Unity (the Android ad SDK): each call prints what it
// would show and is kept in `calls`; the language, country and device id come from this machine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace com.androidads.ad {
    public static class TaltetixAd4Unity {
        /// <summary>Every call the SDK received, e.g. "ShowAd gamestart".</summary>
        public static List<string> calls = new List<string>();

        static void Received( string call, string shown ) {
            calls.Add( call );
            if ( shown != null ) {
                Console.WriteLine( "[ad sdk] " + shown );
            }
        }

        public static void InitAdUnity( object activity ) { Received( "InitAdUnity", "ready" ); }
        public static void ShowAd( string adPoint ) { Received( "ShowAd " + adPoint, "full-screen ad at " + adPoint ); }
        public static void ShowBannerAd( int position ) { Received( "ShowBannerAd " + position, "banner ad at position " + position ); }
        public static void CloseBannerAd() { Received( "CloseBannerAd", "banner ad closed" ); }
        public static void CloseBannerAd( bool closeForever ) {
            Received( "CloseBannerAd " + closeForever.ToString().ToLowerInvariant(), closeForever ? "banner ad closed for good" : "banner ad closed" );
        }
        public static void DestroyAds() { Received( "DestroyAds", "ads destroyed" ); }
        public static void StartAds() { Received( "StartAds", "ads started" ); }
        public static void StopAds() { Received( "StopAds", "ads stopped" ); }
        public static void ShowMoreGame() { Received( "ShowMoreGame", "more games page" ); }
        public static void ShowTaltetixContinueAds() { Received( "ShowTaltetixContinueAds", "continue ad" ); }
        public static void ShowTaltetixExitAds() { Received( "ShowTaltetixExitAds", "exit ad" ); }
        /// <summary>No offer is ever completed here, so no gold is credited.</summary>
        public static void ShowFreeCoin() { Received( "ShowFreeCoin", "offer wall (no offer completed)" ); }
        public static void OnResume() { Received( "OnResume", "resumed" ); }
        public static void OnPause() { Received( "OnPause", "paused" ); }

        /// <summary>Two-letter language of this machine's culture ("en" when it has none).</summary>
        public static string GetLangCode() {
            Received( "GetLangCode", null );
            CultureInfo c = CultureInfo.CurrentCulture;
            return c.Equals( CultureInfo.InvariantCulture ) ? "en" : c.TwoLetterISOLanguageName;
        }

        /// <summary>Two-letter country of this machine's culture ("US" when it has none).</summary>
        public static string GetCountryCode() {
            Received( "GetCountryCode", null );
            CultureInfo c = CultureInfo.CurrentCulture;
            if ( c.Equals( CultureInfo.InvariantCulture ) ) {
                return "US";
            }
            try {
                return new RegionInfo( CultureInfo.CreateSpecificCulture( c.Name ).Name ).TwoLetterISORegionName;
            } catch ( ArgumentException ) {
                return ""; // a language without a country, as Android's Locale gives it
            }
        }

        /// <summary>This machine's id (/etc/machine-id), else its name.</summary>
        public static string GetUniqueIdentifier() {
            Received( "GetUniqueIdentifier", null );
            try {
                string id = File.ReadAllText( "/etc/machine-id" ).Trim();
                if ( id.Length > 0 ) {
                    return id;
                }
            } catch ( Exception e ) when ( e is IOException || e is UnauthorizedAccessException ) {
            }
            return Environment.MachineName;
        }
    }
}
