using UnityEngine;
using LitJson;

/// <summary>
/// Ad settings read from the JSON file Resources/Text/taltetixconf, e.g.
/// {"isShowStartAd": true, "isShowBanner": true}. A missing file or key leaves the flag false.
/// </summary>
public static class TaltetixConf {

    public static string FileName = "Text/taltetixconf";

    public static bool isShowStartAd;
    public static bool isShowBanner;

    public static void Init() {
        TextAsset asset = Resources.Load( FileName ) as TextAsset;
        if ( asset == null || string.IsNullOrEmpty( asset.text ) ) {
            Debug.LogError( "can't find the ad settings " + FileName );
            return;
        }
        JsonData conf = JsonMapper.ToObject( asset.text );
        isShowStartAd = ReadFlag( conf, "isShowStartAd" );
        isShowBanner = ReadFlag( conf, "isShowBanner" );
    }

    static bool ReadFlag( JsonData conf, string key ) {
        return conf.ContainsKey( key ) && conf[ key ].IsBoolean && (bool)conf[ key ];
    }
}
