// Stand-in for GoKit (the tween library): Go.to tweens properties of any object, set by name
// through reflection, every frame from a behaviour on a GameObject kept across levels.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public enum GoEaseType { Linear, CubicIn, BackOut, BounceOut }

public enum GoLoopType { RestartFromBeginning, PingPong }

public enum GoShakeType { Scale }

public class Go : MonoBehaviour {
    static Go _instance;
    static List<GoTween> _tweens = new List<GoTween>();

    public static GoTween to( object target, float duration, GoTweenConfig config ) {
        GoTween tween = new GoTween( target, duration, config );
        if ( !_instance ) {
            GameObject go = new GameObject( "GoKit" );
            DontDestroyOnLoad( go );
            _instance = go.AddComponent<Go>();
        }
        _tweens.Add( tween );
        return tween;
    }

    /// <summary>The target's running tweens.</summary>
    public static List<GoTween> tweensWithTarget( object target ) {
        return _tweens.FindAll( t => !t.isDone && ReferenceEquals( t.target, target ) );
    }

    /// <summary>Removes the target's tweens without completing them.</summary>
    public static void killAllTweensWithTarget( object target ) {
        foreach ( GoTween t in _tweens ) {
            if ( ReferenceEquals( t.target, target ) ) {
                t.isDone = true;
            }
        }
        _tweens.RemoveAll( t => t.isDone );
    }

    void Update() {
        // A copy: callbacks may start or kill tweens.
        foreach ( GoTween t in _tweens.ToArray() ) {
            if ( t.isDone ) {
                continue;
            }
            try {
                t.update( Time.deltaTime );
            } catch {
                t.isDone = true; // a failing tween is dropped
                throw;
            }
        }
        _tweens.RemoveAll( t => t.isDone );
    }
}

public abstract class AbstractGoTween {
    public float duration { get; protected set; }
    public float delay { get; protected set; }
    /// <summary>-1 runs for ever.</summary>
    public int iterations { get; protected set; }
    public GoLoopType loopType { get; protected set; }
    public GoEaseType easeType { get; protected set; }
    public bool isDone { get; internal set; }

    /// <summary>Advances the tween; sets isDone when it ends.</summary>
    public abstract void update( float deltaTime );
}

public class GoTween : AbstractGoTween {
    public object target { get; private set; }
    readonly List<GoTweenProperty> properties = new List<GoTweenProperty>();
    readonly Action<AbstractGoTween> onStart;
    readonly Action<AbstractGoTween> onComplete;
    float delayLeft;
    float elapsed;
    int completedIterations;
    bool started;
    bool backwards;

    public GoTween( object target, float duration, GoTweenConfig config ) {
        this.target = target;
        this.duration = duration;
        delay = config.delay;
        iterations = config.iterations;
        loopType = config.loopType;
        easeType = config.easeType;
        onStart = config.onStartHandler;
        onComplete = config.onCompleteHandler;
        foreach ( GoTweenProperty p in config.properties ) {
            properties.Add( p.Clone() );
        }
        delayLeft = delay;
    }

    bool TargetGone() {
        if ( target == null ) {
            return true;
        }
        Object o = target as Object;
        return (object)o != null && o == null;
    }

    public override void update( float deltaTime ) {
        if ( TargetGone() ) {
            isDone = true; // stops without onComplete
            return;
        }
        if ( delayLeft > 0 ) {
            delayLeft -= deltaTime;
            if ( delayLeft > 0 ) {
                return;
            }
            deltaTime = -delayLeft;
        }
        if ( !started ) {
            started = true;
            foreach ( GoTweenProperty p in properties ) {
                p.Prepare( target );
            }
            if ( onStart != null ) {
                onStart( this );
            }
            if ( isDone || TargetGone() ) {
                isDone = true;
                return;
            }
        }
        elapsed += deltaTime;
        while ( elapsed >= duration ) {
            completedIterations++;
            if ( iterations >= 0 && completedIterations >= iterations || duration <= 0 ) {
                Apply( backwards ? 0f : 1f );
                isDone = true;
                if ( onComplete != null ) {
                    onComplete( this );
                }
                return;
            }
            elapsed -= duration;
            if ( loopType == GoLoopType.PingPong ) {
                backwards = !backwards;
            }
        }
        float t = elapsed / duration;
        Apply( backwards ? 1f - t : t );
    }

    void Apply( float t ) {
        float eased = GoEase.Apply( easeType, t );
        foreach ( GoTweenProperty p in properties ) {
            p.Apply( target, eased );
        }
    }
}

public class GoTweenConfig {
    internal List<GoTweenProperty> properties = new List<GoTweenProperty>();
    internal float delay;
    internal int iterations = 1;
    internal GoLoopType loopType = GoLoopType.RestartFromBeginning;
    internal GoEaseType easeType = GoEaseType.Linear;
    internal Action<AbstractGoTween> onStartHandler;
    internal Action<AbstractGoTween> onCompleteHandler;

    GoTweenConfig Add( GoTweenProperty p ) {
        properties.Add( p );
        return this;
    }

    public GoTweenConfig floatProp( string propertyName, float endValue ) {
        return Add( new FloatTweenProperty( propertyName, endValue ) );
    }

    public GoTweenConfig vector3Prop( string propertyName, Vector3 endValue, bool isRelative = false ) {
        return Add( new Vector3TweenProperty( propertyName, endValue, isRelative ) );
    }

    public GoTweenConfig vector3XProp( string propertyName, float endValue ) {
        return Add( new Vector3AxisTweenProperty( propertyName, 0, endValue ) );
    }

    public GoTweenConfig vector3YProp( string propertyName, float endValue ) {
        return Add( new Vector3AxisTweenProperty( propertyName, 1, endValue ) );
    }

    public GoTweenConfig vector3ZProp( string propertyName, float endValue ) {
        return Add( new Vector3AxisTweenProperty( propertyName, 2, endValue ) );
    }

    public GoTweenConfig position( Vector3 endValue, bool isRelative = false ) {
        return vector3Prop( "position", endValue, isRelative );
    }

    public GoTweenConfig localPosition( Vector3 endValue ) {
        return vector3Prop( "localPosition", endValue );
    }

    public GoTweenConfig scale( float endValue ) {
        return vector3Prop( "localScale", new Vector3( endValue, endValue, endValue ) );
    }

    /// <summary>Tweens the local euler angles to endValue.</summary>
    public GoTweenConfig localRotation( Vector3 endValue ) {
        return vector3Prop( "localEulerAngles", endValue );
    }

    /// <summary>
    /// Random offsets up to shakeMagnitude, fading over the tween, every frameMod frames; the
    /// start value is put back at the end.
    /// </summary>
    public GoTweenConfig shake( Vector3 shakeMagnitude, GoShakeType shakeType, int frameMod ) {
        // In this stub the shakeType argument is ignored, so the shake always works on the target
        // Transform's localScale. GoKit instead shakes the position, the scale or the euler angles
        // as shakeType asks, and that enum has more members than Scale.
        return Add( new ShakeTweenProperty( shakeMagnitude, frameMod ) );
    }

    public GoTweenConfig setIterations( int iterations, GoLoopType loopType ) {
        this.iterations = iterations;
        this.loopType = loopType;
        return this;
    }

    public GoTweenConfig setEaseType( GoEaseType easeType ) {
        this.easeType = easeType;
        return this;
    }

    public GoTweenConfig setDelay( float seconds ) {
        delay = seconds;
        return this;
    }

    public GoTweenConfig onStart( Action<AbstractGoTween> onStart ) {
        onStartHandler = onStart;
        return this;
    }

    public GoTweenConfig onComplete( Action<AbstractGoTween> onComplete ) {
        onCompleteHandler = onComplete;
        return this;
    }
}

static class GoEase {
    public static float Apply( GoEaseType type, float t ) {
        switch ( type ) {
            case GoEaseType.CubicIn:
                return t * t * t;
            case GoEaseType.BackOut: {
                const float s = 1.70158f;
                t -= 1f;
                return t * t * ( ( s + 1f ) * t + s ) + 1f;
            }
            case GoEaseType.BounceOut:
                if ( t < 1f / 2.75f ) {
                    return 7.5625f * t * t;
                } else if ( t < 2f / 2.75f ) {
                    t -= 1.5f / 2.75f;
                    return 7.5625f * t * t + 0.75f;
                } else if ( t < 2.5f / 2.75f ) {
                    t -= 2.25f / 2.75f;
                    return 7.5625f * t * t + 0.9375f;
                }
                t -= 2.625f / 2.75f;
                return 7.5625f * t * t + 0.984375f;
            default:
                return t;
        }
    }
}

/// <summary>One tweened property: reads its start in Prepare, sets the value for t in Apply.</summary>
abstract class GoTweenProperty {
    public abstract void Prepare( object target );
    public abstract void Apply( object target, float t );

    public GoTweenProperty Clone() {
        return (GoTweenProperty)MemberwiseClone();
    }
}

/// <summary>A property or field found by name on the target.</summary>
abstract class NamedTweenProperty : GoTweenProperty {
    readonly string propertyName;
    PropertyInfo property;
    FieldInfo field;

    protected NamedTweenProperty( string propertyName ) {
        this.propertyName = propertyName;
    }

    protected object GetValue( object target ) {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        if ( property == null && field == null ) {
            Type type = target.GetType();
            property = type.GetProperty( propertyName, flags );
            if ( property == null ) {
                field = type.GetField( propertyName, flags );
            }
            if ( property == null && field == null ) {
                throw new MissingMemberException( type.Name, propertyName );
            }
        }
        return property != null ? property.GetValue( target ) : field.GetValue( target );
    }

    protected void SetValue( object target, object value ) {
        if ( property != null ) {
            property.SetValue( target, value );
        } else {
            field.SetValue( target, value );
        }
    }
}

class FloatTweenProperty : NamedTweenProperty {
    readonly float end;
    float start;

    public FloatTweenProperty( string name, float endValue ) : base( name ) {
        end = endValue;
    }

    public override void Prepare( object target ) {
        start = (float)GetValue( target );
    }

    public override void Apply( object target, float t ) {
        SetValue( target, start + ( end - start ) * t );
    }
}

class Vector3TweenProperty : NamedTweenProperty {
    readonly Vector3 endValue;
    readonly bool isRelative;
    Vector3 start, end;

    public Vector3TweenProperty( string name, Vector3 endValue, bool isRelative ) : base( name ) {
        this.endValue = endValue;
        this.isRelative = isRelative;
    }

    public override void Prepare( object target ) {
        start = (Vector3)GetValue( target );
        end = isRelative ? start + endValue : endValue;
    }

    public override void Apply( object target, float t ) {
        SetValue( target, start + ( end - start ) * t ); // unclamped: BackOut overshoots
    }
}

/// <summary>One axis (0 x, 1 y, 2 z) of a Vector3 property; the other axes are left as they are.</summary>
class Vector3AxisTweenProperty : NamedTweenProperty {
    readonly int axis;
    readonly float end;
    float start;

    public Vector3AxisTweenProperty( string name, int axis, float endValue ) : base( name ) {
        this.axis = axis;
        end = endValue;
    }

    public override void Prepare( object target ) {
        start = ( (Vector3)GetValue( target ) )[ axis ];
    }

    public override void Apply( object target, float t ) {
        Vector3 v = (Vector3)GetValue( target );
        v[ axis ] = start + ( end - start ) * t;
        SetValue( target, v );
    }
}

class ShakeTweenProperty : GoTweenProperty {
    readonly Vector3 magnitude;
    readonly int frameMod;
    int frame;
    Vector3 startScale;

    public ShakeTweenProperty( Vector3 magnitude, int frameMod ) {
        this.magnitude = magnitude;
        this.frameMod = Math.Max( 1, frameMod );
    }

    public override void Prepare( object target ) {
        startScale = ( (Transform)target ).localScale;
    }

    public override void Apply( object target, float t ) {
        Transform tr = (Transform)target;
        if ( t >= 1f ) {
            tr.localScale = startScale;
            return;
        }
        if ( frame++ % frameMod != 0 ) {
            return;
        }
        tr.localScale = startScale + RandomOffset( 1f - t );
    }

    Vector3 RandomOffset( float falloff ) {
        return new Vector3( UnityEngine.Random.Range( -magnitude.x, magnitude.x ),
                            UnityEngine.Random.Range( -magnitude.y, magnitude.y ),
                            UnityEngine.Random.Range( -magnitude.z, magnitude.z ) ) * falloff;
    }
}
