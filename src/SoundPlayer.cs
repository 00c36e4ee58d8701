using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the clips Resources/Sound/&lt;name&gt; for the sound notifications, from AudioSources on a
/// GameObject kept across levels. Nothing starts while LocalDB.soundOff; effects play at
/// LocalDB.soundVolume, the music at LocalDB.musicVolume.
/// </summary>
public class SoundPlayer : MonoBehaviour {

    public const string BG_MUSIC = "bg_music";

    private static SoundPlayer _instance;

    AudioSource effectSource;
    AudioSource musicSource;
    /// <summary>
    /// One source per looping clip name, so stopSound stops only that clip.
    /// </summary>
    Dictionary<string, AudioSource> loopSources = new Dictionary<string, AudioSource>();

    /// <summary>
    /// Made on first use and kept across levels; made again if it was destroyed.
    /// </summary>
    public static SoundPlayer Instance {
        get {
            if ( _instance == null ) {
                GameObject go = new GameObject( "SoundPlayer" );
                DontDestroyOnLoad( go );
                _instance = go.AddComponent<SoundPlayer>();
                _instance.effectSource = go.AddComponent<AudioSource>();
                _instance.musicSource = go.AddComponent<AudioSource>();
                _instance.musicSource.loop = true;
            }
            return _instance;
        }
    }

    public void PlaySound( string name ) {
        if ( LocalDB.soundOff ) {
            return;
        }
        AudioClip clip = LoadClip( name );
        if ( clip != null ) {
            effectSource.PlayOneShot( clip, LocalDB.soundVolume );
        }
    }

    /// <summary>
    /// Loops the clip until StopSound with the same name; a clip that already loops goes on.
    /// </summary>
    public void PlaySoundLoop( string name ) {
        if ( LocalDB.soundOff ) {
            return;
        }
        AudioSource source;
        if ( !loopSources.TryGetValue( name, out source ) ) {
            source = gameObject.AddComponent<AudioSource>();
            source.loop = true;
            loopSources.Add( name, source );
        }
        if ( source.isPlaying ) {
            return;
        }
        source.clip = LoadClip( name );
        if ( source.clip != null ) {
            source.volume = LocalDB.soundVolume;
            source.Play();
        }
    }

    public void StopSound( string name ) {
        AudioSource source;
        if ( loopSources.TryGetValue( name, out source ) && source.isPlaying ) {
            source.Stop();
        }
    }

    /// <summary>
    /// Music that already plays goes on, so a restarted round does not start it over.
    /// </summary>
    public void PlayBgMusic() {
        if ( LocalDB.soundOff || musicSource.isPlaying ) {
            return;
        }
        musicSource.clip = LoadClip( BG_MUSIC );
        if ( musicSource.clip != null ) {
            musicSource.volume = LocalDB.musicVolume;
            musicSource.Play();
        }
    }

    /// <summary>
    /// After the options change: sound off stops what plays, else the volumes follow.
    /// </summary>
    public void ApplySettings() {
        if ( LocalDB.soundOff ) {
            if ( musicSource.isPlaying ) {
                musicSource.Stop();
            }
            foreach ( AudioSource source in loopSources.Values ) {
                if ( source.isPlaying ) {
                    source.Stop();
                }
            }
            return;
        }
        musicSource.volume = LocalDB.musicVolume;
        foreach ( AudioSource source in loopSources.Values ) {
            source.volume = LocalDB.soundVolume;
        }
    }

    static AudioClip LoadClip( string name ) {
        AudioClip clip = Resources.Load( "Sound/" + name ) as AudioClip;
        if ( clip == null ) {
            Debug.LogWarning( "can't find the sound " + name );
        }
        return clip;
    }
}
