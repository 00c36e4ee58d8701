/*
 * Shows effect objects by type, reusing pooled instances. GetEffect takes one from SafeObjPool or
 * loads the E_COIN prefab from Resources, and Show places and activates it. For coins, Show tweens
 * it 3 up and 1 forward over 0.5 s, then Recover deactivates it and pools it under the same type.
 */
using UnityEngine;
using IceEngine.Utils;

public sealed class Effects {
	
	public const int E_COIN = 101;


	private const string COIN_FORMAT = "+{0}";
	
	private Effects() {}
	
	public static GameObject GetEffect(int type)
	{
	    var effectType = type;
	
	    var go = SafeObjPool<GameObject>.Get(effectType);
	    if (go == null)
	    {  
	      switch (type) {
		      case E_COIN:
		        go = GameObject.Instantiate(Resources.Load("Effects/E_COIN")) as GameObject;
		        break;
	      }
	    }
	
	    return go;
	}
	
	public static void Show(int type, Vector3 position,params object[] args)
	{
	    var go = GetEffect(type);
	        go.transform.position = position;
		go.SetActiveRecursively(true);
	
	    switch (type) {
	      case E_COIN:
	        // Vector3 is a struct, so these changes move only the tween target, not the spot where
	        // the object was placed.
	        position.y += 3;
	        position.z += 1;
	        
	        Go.to(go.transform, 0.5f, new GoTweenConfig().position(position, false).onComplete(delegate(AbstractGoTween tween) {
	            Recover(type,go);
	        }));
	        break;
	    }
    }
	
	public static void Recover(int type, GameObject obj)
	{
        obj.SetActiveRecursively(false);
		SafeObjPool<GameObject>.Add(type, obj);
	}
}
