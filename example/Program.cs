/*
 * A text console drives the game. Main calls Start, which registers the two levels' builders and
 * the prefab registration and loads the menu, then reads lines until input ends or
 * Engine.quitRequested is set. Execute turns each line into simulated input or a state change and
 * then steps one frame so the game sees it. Wait steps many frames and show prints a snapshot
 * built from the live objects; both return before that extra step, as quit does.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Plays Unity's part: registers the two levels and the prefabs, loads the menu, runs frames at 60
/// a second of game time and turns typed commands into taps, touches, keys and clicks.
/// </summary>
public static class Host {

    /// <summary>
    /// Printed at startup and after an unknown command, so a new case in Execute's switch belongs
    /// here as well.
    /// </summary>
    public const string Commands =
        "click NAME | slide NAME VALUE | tap | hold | release | steer left|right | tilt X | key Escape|Home | wait SECONDS | show | quit";

    /// <summary>Registers the levels and prefabs and loads the menu.</summary>
    public static void Start() {
        // Each level is registered under its name with a builder that constructs it; the Game
        // builder makes the world first, then its UI.
        Engine.RegisterLevel( "Menu", () => UiBuilder.BuildMenuUi() );
        Engine.RegisterLevel( "Game", () => {
            WorldBuilder.BuildGameWorld();
            UiBuilder.BuildGameUi();
        } );
        Engine.Build( WorldBuilder.RegisterPrefabs );
        Engine.LoadLevel( "Menu" );
        // One frame runs before any command is read.
        Engine.Step();
    }

    public static void Frames( int count ) {
        // Stops early once quit is requested, so "wait 10" asks for 600 frames but ends with the
        // frame that set the flag.
        for ( int i = 0; i < count && !Engine.quitRequested; i++ ) {
            Engine.Step();
        }
    }

    /// <summary>Runs one command; input reaches the game in the frame that follows it.</summary>
    public static void Execute( string line ) {
        // Splitting into at most two pieces keeps the argument whole: "slide musicVolume 0.3"
        // gives "slide" and "musicVolume 0.3". A blank line gives no words and does nothing.
        string[] words = line.Trim().Split( new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries );
        if ( words.Length == 0 ) {
            return;
        }
        string arg = words.Length > 1 ? words[ 1 ].Trim() : "";
        float number;
        switch ( words[ 0 ] ) {
            case "click":
                GameObject button = FindButton( arg );
                if ( button == null ) {
                    Console.WriteLine( "no active button named '" + arg + "'" );
                    return;
                }
                UICamera.Click( button );
                break;
            case "slide":
                string[] parts = arg.Split( ' ' );
                // FindObjectsOfTypeAll also returns inactive objects, hence the active check; with
                // several matches the first in the array is taken.
                UISlider slider = Array.Find( Resources.FindObjectsOfTypeAll<UISlider>(), x => x.name == parts[ 0 ] && x.gameObject.active );
                // A slider that exists but has no parsable second word is rejected too; a parsed
                // value is passed on as typed, without clamping.
                if ( slider == null || parts.Length < 2 || !float.TryParse( parts[ 1 ], NumberStyles.Float, CultureInfo.InvariantCulture, out number ) ) {
                    Console.WriteLine( "slide NAME VALUE: an active slider and a value from 0 to 1" );
                    return;
                }
                slider.sliderValue = number;
                break;
            case "tap":
                Input.Click( new Vector2( Screen.width / 2f, Screen.height / 2f ) );
                break;
            case "hold":
                // Touch 0 is held at the horizontal centre and three quarters of the screen height
                // until release ends it.
                Input.SetTouch( 0, new Vector2( Screen.width / 2f, Screen.height * 0.75f ) );
                break;
            case "release":
                // Both ids end here: 0 from hold and 1 from steer.
                Input.EndTouch( 0 );
                Input.EndTouch( 1 );
                break;
            case "steer":
                // The name becomes "leftButton" or "rightButton", the steering areas UiBuilder
                // makes; GameObject.Find returns only active objects, so a hidden HUD gives null.
                GameObject steer = arg == "left" || arg == "right" ? GameObject.Find( arg + "Button" ) : null;
                if ( steer == null || UICamera.currentCamera == null ) {
                    Console.WriteLine( arg == "left" || arg == "right" ? "no steering buttons now (tilt control is on, or no round)" : "steer left|right" );
                    return;
                }
                // The area's world position goes through the UI camera to a screen point and is
                // held as touch 1, so it can be down together with hold's touch 0.
                Input.SetTouch( 1, UICamera.currentCamera.WorldToScreenPoint( steer.transform.position ) );
                break;
            case "tilt":
                if ( !float.TryParse( arg, NumberStyles.Float, CultureInfo.InvariantCulture, out number ) ) {
                    Console.WriteLine( "tilt X: X from -1 (left) to 1 (right)" );
                    return;
                }
                // The value is stored negated on y: "tilt 0.5" sets acceleration (0, -0.5, 0).
                Input.acceleration = new Vector3( 0, -number, 0 );
                break;
            case "key":
                KeyCode key;
                // Case is ignored, so "key escape" works; a numeric string also parses as an enum
                // value.
                if ( !Enum.TryParse( arg, true, out key ) ) {
                    Console.WriteLine( "key Escape|Home" );
                    return;
                }
                Input.PressKey( key );
                break;
            case "wait":
                if ( !float.TryParse( arg, NumberStyles.Float, CultureInfo.InvariantCulture, out number ) || number < 0 ) {
                    Console.WriteLine( "wait SECONDS" );
                    return;
                }
                // Seconds become frames at 60 a second, rounded: "wait 1.5" runs 90 frames, while
                // "wait 0.005" rounds 0.3 down to 0 frames.
                Frames( (int)Math.Round( number * 60 ) );
                return;
            case "show":
                Console.Write( Show() );
                return;
            case "quit":
                Application.Quit();
                return;
            default:
                Console.WriteLine( "unknown command '" + words[ 0 ] + "'; commands: " + Commands );
                return;
        }
        // Only the input commands reach this point, and each is followed by exactly one frame.
        Frames( 1 );
    }

    /// <summary>The active button of that name whose collider takes clicks (the last one made wins).</summary>
    static GameObject FindButton( string name ) {
        GameObject found = null;
        foreach ( BoxCollider box in Resources.FindObjectsOfTypeAll<BoxCollider>() ) {
            // Steering areas are BoxColliders without UIButtonMessage and are skipped, as are
            // inactive or disabled ones, since FindObjectsOfTypeAll returns those as well.
            if ( box.name == name && box.enabled && box.gameObject.active && box.GetComponent<UIButtonMessage>() != null ) {
                found = box.gameObject;
            }
        }
        return found;
    }

    static string Path( Transform t ) {
        // Names are joined from the root down, for example "UI Root/MainMenu/title".
        return t.parent == null ? t.name : Path( t.parent ) + "/" + t.name;
    }

    // The alpha of the nearest panel at or above t, 1 when none: a faded-out panel is not on screen.
    static float Alpha( Transform t ) {
        UIPanel panel = t.GetComponent<UIPanel>();
        // The search stops at the first panel, so a label under a visible panel counts as shown
        // even if a panel further up is at 0.
        return panel != null ? panel.alpha : t.parent == null ? 1 : Alpha( t.parent );
    }

    /// <summary>Every active label and slider with its value, and the round's state.</summary>
    public static string Show() {
        StringBuilder s = new StringBuilder();
        s.AppendLine( "level " + Application.loadedLevelName );
        // FindObjectsOfType returns only active objects; labels are also skipped when their
        // panel's alpha is exactly 0, as with the faded-out Score panel.
        foreach ( UILabel label in UnityEngine.Object.FindObjectsOfType( typeof( UILabel ) ) ) {
            if ( Alpha( label.transform ) == 0 ) {
                continue;
            }
            // Line breaks are printed as \n so each label stays on one output line.
            s.AppendLine( "  " + Path( label.transform ) + ": " + label.text.Replace( "\n", "\\n" ) );
        }
        foreach ( UISlider slider in UnityEngine.Object.FindObjectsOfType( typeof( UISlider ) ) ) {
            s.AppendLine( string.Format( CultureInfo.InvariantCulture, "  {0} = {1:0.00}", Path( slider.transform ), slider.sliderValue ) );
        }
        s.Append( "  buttons:" );
        foreach ( UIButtonMessage button in UnityEngine.Object.FindObjectsOfType( typeof( UIButtonMessage ) ) ) {
            // Only buttons whose collider is enabled are listed, one of the conditions FindButton
            // also checks.
            if ( button.collider.enabled ) {
                s.Append( " " + button.name );
            }
        }
        s.AppendLine();
        // Game.Instance is read only in the Game level; the round line also needs the rider's
        // transform to exist.
        Game game = Application.loadedLevelName == "Game" ? Game.Instance : null;
        if ( game != null && Game.mycar_transform != null ) {
            s.AppendLine( string.Format( CultureInfo.InvariantCulture,
                "  round: state {0}, score {1}, distance {2}, speed {3:0.0}, x {4:0.00}, nitro {5:0.0}s, props {6}, gold {7}{8}{9}",
                game.state, (int)Global.m_score, (int)Global.m_distance, Game.moveSpeed.z, Game.mycar_transform.position.x,
                game.nitrogenTime, game.racerStateInRun, LocalDB.gold, Global.m_gamePause ? ", paused" : "",
                GameObject.Find( "SpeedLine" ) != null ? ", speed lines" : "" ) );
        }
        return s.ToString();
    }

    public static void Main() {
        Console.WriteLine( "MotoGame console. Commands: " + Commands );
        Start();
        string line;
        while ( !Engine.quitRequested ) {
            // With piped input no prompt is printed, so a script's output holds only the results.
            if ( !Console.IsInputRedirected ) {
                Console.Write( "> " );
            }
            if ( ( line = Console.ReadLine() ) == null ) {
                break;
            }
            Execute( line );
        }
        // When input ends without a quit command, Quit is still called once.
        if ( !Engine.quitRequested ) {
            Application.Quit();
        }
    }
}
