// Stand-in for IceEngine (the game's in-house framework): a PureMVC-style facade with mediators
// and notifications, an object pool, next-frame level loading and a network check.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IceEngine.Interfaces {
    public interface INotification {
        string Name { get; }
        object Body { get; }
    }

    public interface IMediator {
        string MediatorName { get; }
        string[] ListNotificationInterests();
        void HandleNotification( INotification notification );
        void OnRegister();
    }

    public interface IFacade {
        void RegisterMediator( IMediator mediator );
        void SendNotification( string notificationName, object body = null );
    }
}

namespace IceEngine.Patterns {
    using IceEngine.Interfaces;

    public class Notification : INotification {
        public string Name { get; private set; }
        public object Body { get; private set; }

        public Notification( string name, object body ) {
            Name = name;
            Body = body;
        }
    }

    public class Mediator : IMediator {
        public string MediatorName { get; protected set; }

        public Mediator( string mediatorName ) {
            MediatorName = mediatorName;
        }

        public virtual string[] ListNotificationInterests() {
            return new string[ 0 ];
        }

        public virtual void HandleNotification( INotification notification ) { }
        public virtual void OnRegister() { }
    }

    public class Facade : IFacade {
        static IFacade instance;

        public static IFacade Instance {
            get {
                if ( instance == null ) {
                    instance = new Facade();
                }
                return instance;
            }
        }

        /// <summary>In the order they were registered.</summary>
        readonly List<IMediator> mediators = new List<IMediator>();

        /// <summary>A mediator under a name already taken replaces the old one.</summary>
        public void RegisterMediator( IMediator mediator ) {
            mediators.RemoveAll( m => m.MediatorName == mediator.MediatorName );
            mediators.Add( mediator );
            mediator.OnRegister();
        }

        public void SendNotification( string notificationName, object body = null ) {
            Notification n = new Notification( notificationName, body );
            // A copy: handlers may register or remove mediators.
            foreach ( IMediator m in mediators.ToArray() ) {
                if ( mediators.Contains( m ) && Array.IndexOf( m.ListNotificationInterests(), notificationName ) >= 0 ) {
                    m.HandleNotification( n );
                }
            }
        }
    }
}

namespace IceEngine.Utils {
    /// <summary>Where every SafeObjPool keeps its objects (no static state in the generic class).</summary>
    static class SafeObjPoolStore {
        static Dictionary<Type, Dictionary<object, List<object>>> pools = new Dictionary<Type, Dictionary<object, List<object>>>();

        public static Dictionary<object, List<object>> For( Type type ) {
            Dictionary<object, List<object>> pool;
            if ( !pools.TryGetValue( type, out pool ) ) {
                pool = new Dictionary<object, List<object>>();
                pools[ type ] = pool;
            }
            return pool;
        }
    }

    /// <summary>Objects kept for reuse under a key; destroyed ones are never handed out.</summary>
    public static class SafeObjPool<T> {
        /// <summary>Removes and returns one object pooled under key, or default when none.</summary>
        public static T Get( object key ) {
            List<object> list;
            if ( !SafeObjPoolStore.For( typeof( T ) ).TryGetValue( key, out list ) ) {
                return default( T );
            }
            while ( list.Count > 0 ) {
                object obj = list[ list.Count - 1 ];
                list.RemoveAt( list.Count - 1 );
                if ( !IsDestroyed( obj ) ) {
                    return (T)obj;
                }
            }
            return default( T );
        }

        public static void Add( object key, T obj ) {
            Dictionary<object, List<object>> pool = SafeObjPoolStore.For( typeof( T ) );
            List<object> list;
            if ( !pool.TryGetValue( key, out list ) ) {
                list = new List<object>();
                pool[ key ] = list;
            }
            if ( !list.Contains( obj ) ) {
                list.Add( obj );
            }
        }

        /// <summary>Destroys every pooled engine object and empties the pool.</summary>
        public static void GC() {
            Dictionary<object, List<object>> pool = SafeObjPoolStore.For( typeof( T ) );
            foreach ( List<object> list in pool.Values ) {
                foreach ( object obj in list ) {
                    UnityEngine.Object o = obj as UnityEngine.Object;
                    if ( o ) {
                        UnityEngine.Object.Destroy( o );
                    }
                }
            }
            pool.Clear();
        }

        static bool IsDestroyed( object obj ) {
            UnityEngine.Object o = obj as UnityEngine.Object;
            return obj == null || (object)o != null && !o;
        }
    }

    public static class AsyncUtil {
        /// <summary>Loads the level on the next frame.</summary>
        public static void AsyncLoadLevel( string levelName ) {
            NextFrame.Run( () => Application.LoadLevel( levelName ) );
        }
    }

    public static class NetUtil {
        /// <summary>What checkConnection answers when a test sets it.</summary>
        public static bool? answer;

        /// <summary>Calls back once, on the next frame, with whether this machine has a network up.</summary>
        public static void checkConnection( Action<bool> callback, int timeoutSeconds ) {
            NextFrame.Run( () => callback( answer ?? System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() ) );
        }
    }

    /// <summary>Runs actions on the next frame, from a behaviour kept across levels.</summary>
    class NextFrame : MonoBehaviour {
        static NextFrame runner;
        readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();

        public static void Run( Action action ) {
            if ( !runner ) {
                GameObject go = new GameObject( "IceEngine" );
                DontDestroyOnLoad( go );
                runner = go.AddComponent<NextFrame>();
            }
            runner.pending.Add( new KeyValuePair<int, Action>( Time.frameCount, action ) );
        }

        void Update() {
            // Only what was asked for in an earlier frame; actions may queue more.
            List<Action> due = new List<Action>();
            pending.RemoveAll( p => {
                if ( p.Key < Time.frameCount ) {
                    due.Add( p.Value );
                    return true;
                }
                return false;
            } );
            foreach ( Action a in due ) {
                a();
            }
        }
    }
}

namespace IceEngine.Core {
    public static class IceEngineCore {
        /// <summary>Readies a behaviour for the framework: it is enabled.</summary>
        public static void InitBehaviour( MonoBehaviour behaviour ) {
            if ( behaviour ) {
                behaviour.enabled = true;
            }
        }
    }
}

namespace IceEngine.Extensions { }
