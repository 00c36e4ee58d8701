using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

/// <summary>
/// Starts the game the way the console program does, each time from fresh statics (the engine and
/// the game keep their state in statics, as Unity does) and from its own data folder.
/// </summary>
public static class Play {
    static List<KeyValuePair<FieldInfo, object>> pristine;
    static StringWriter output;

    static IEnumerable<FieldInfo> Statics() {
        foreach ( Assembly a in new[] { typeof( Game ).Assembly, typeof( Host ).Assembly } ) {
            foreach ( Type t in a.GetTypes().Where( t => !t.ContainsGenericParameters ) ) {
                RuntimeHelpers.RunClassConstructor( t.TypeHandle );
                foreach ( FieldInfo f in t.GetFields( BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) ) {
                    if ( !f.IsLiteral && !f.IsInitOnly ) {
                        yield return f;
                    }
                }
            }
        }
    }

    static object Copy( object v ) {
        if ( v is Array ) {
            return ( (Array)v ).Clone();
        }
        if ( v is ICollection && v.GetType().IsGenericType ) {
            return Activator.CreateInstance( v.GetType(), v );
        }
        return v;
    }

    /// <summary>Fresh statics, a new data folder unless one is given, then the menu.</summary>
    public static string Start( string dataDir = null ) {
        dataDir = Reset( dataDir );
        Host.Start();
        return dataDir;
    }

    /// <summary>Fresh statics and a data folder, as a new process would have them.</summary>
    public static string Reset( string dataDir = null ) {
        if ( pristine == null ) {
            pristine = Statics().Select( f => new KeyValuePair<FieldInfo, object>( f, Copy( f.GetValue( null ) ) ) ).ToList();
        } else {
            foreach ( var p in pristine ) {
                p.Key.SetValue( null, Copy( p.Value ) );
            }
        }
        dataDir = dataDir ?? Directory.CreateTempSubdirectory( "moto" ).FullName;
        Environment.SetEnvironmentVariable( "MOTO_DATA_DIR", dataDir );
        UnityEngine.Random.seed = 7;
        output = new StringWriter();
        Console.SetOut( output );
        return dataDir;
    }

    /// <summary>Runs console commands; returns what the game printed since the last call.</summary>
    public static string Run( params string[] commands ) {
        foreach ( string c in commands ) {
            Host.Execute( c );
        }
        string s = output.ToString();
        output.GetStringBuilder().Clear();
        return s;
    }

    /// <summary>From the menu through the moto page and the countdown to a running round on a clear road.</summary>
    public static Game Round( string dataDir = null ) {
        Start( dataDir );
        Run( "click play", "click go", "wait 2", "tap", "wait 0.05" );
        ClearRoad();
        return Game.Instance;
    }

    /// <summary>Takes the items and NPC motos off the road ahead (a few seconds stay clear).</summary>
    public static void ClearRoad() {
        GameScene.Instance.DestroyGameScene();
        Car.ClearActiveCars();
    }

    /// <summary>Rides on a road kept clear.</summary>
    public static void Ride( float seconds ) {
        for ( ; seconds > 0; seconds -= 0.5f ) {
            ClearRoad();
            Run( "wait " + Math.Min( seconds, 0.5f ) );
        }
    }

    /// <summary>Puts an item on the road just ahead of the rider, dx to the side.</summary>
    public static Item Place( int type, float dx = 0 ) {
        string path = "Item/" + Global.ITEM_NAME[ type ];
        Item item = ( (GameObject)UnityEngine.Object.Instantiate( Resources.Load( path ) ) ).GetComponent<Item>();
        item.Place( path, type, Game.mycar_transform.position + new Vector3( dx, 0, 1.2f ) );
        GameScene.Instance.list_items.Add( item );
        return item;
    }

    public static List<string> Ad { get { return com.androidads.ad.TaltetixAd4Unity.calls; } }

    public static bool Active( string name ) {
        return Resources.FindObjectsOfTypeAll<Transform>().Any( t => t.name == name && t.gameObject.active );
    }

    public static T Find<T>( string name = null ) where T : Component {
        return Resources.FindObjectsOfTypeAll<T>().First( c => name == null || c.name == name );
    }

    public static string Label( string name ) {
        return Find<UILabel>( name ).text;
    }
}
