// Stand-in for the Taltetix rank server: each board is a JSON file rank_<board>.json in the data
// folder (Application.persistentDataPath). Replies arrive on the next frame, as network replies do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;

public class TaltetixRankItem {
    public string uid;
    public string data;
    public string countryCode;
    public double score;
}

public static class TaltetixRank {

    /// <summary>The board's items by score, best first, from start, at most count.</summary>
    public static void GetRank( string board, int start, int count, int unused,
                                Action<List<TaltetixRankItem>> onSuccess, Action<string> onFail ) {
        try {
            List<TaltetixRankItem> items = Read( board ).OrderByDescending( i => i.score )
                .Skip( start ).Take( count ).ToList();
            Reply( () => { if ( onSuccess != null ) onSuccess( items ); } );
        } catch ( Exception e ) when ( e is IOException || e is UnauthorizedAccessException || e is JsonException ) {
            Reply( () => { if ( onFail != null ) onFail( e.Message ); } );
        }
    }

    /// <summary>Adds the item to the board; the reply is the item's place on it (1 = best).</summary>
    public static void Upload( string board, TaltetixRankItem item, int unused,
                               Action<string> onSuccess, Action<string> onFail ) {
        try {
            List<TaltetixRankItem> items = Read( board );
            items.Add( item );
            File.WriteAllText( PathOf( board ), JsonMapper.ToJson( items ) );
            int place = items.Count( i => i.score > item.score ) + 1;
            Reply( () => { if ( onSuccess != null ) onSuccess( place.ToString() ); } );
        } catch ( Exception e ) when ( e is IOException || e is UnauthorizedAccessException || e is JsonException ) {
            Reply( () => { if ( onFail != null ) onFail( e.Message ); } );
        }
    }

    static string PathOf( string board ) {
        return Path.Combine( Application.persistentDataPath, "rank_" + board + ".json" );
    }

    /// <summary>The board's items; a board never written is empty.</summary>
    static List<TaltetixRankItem> Read( string board ) {
        string path = PathOf( board );
        if ( !File.Exists( path ) ) {
            return new List<TaltetixRankItem>();
        }
        return JsonMapper.ToObject<List<TaltetixRankItem>>( File.ReadAllText( path ) ) ?? new List<TaltetixRankItem>();
    }

    static void Reply( Action reply ) {
        IceEngine.Utils.NextFrame.Run( reply );
    }
}
