using UnityEngine;
using IceEngine.Utils;

/// <summary>
/// A thing on the road: coin, obstacle, cliff, nitro or a prop to throw. Items come from the
/// prefabs "Item/" + Global.ITEM_NAME[type] and go back to that prefab's pool when disposed.
/// </summary>
public class Item : MonoBehaviour {

    // Indexes of Global.ITEM_NAME.
    public const int COIN = 0;
    public const int OBSTACLE = 1;
    public const int OBSTACLE_CLIFF = 2;
    public const int NITRO = 3;
    public const int KNIFE = 4;
    public const int BOTTLE = 5;
    public const int STICK = 6;

    // Set on the prefab.
    public int type = COIN;

    // Pool key of the prefab this item was made from; null when not made by Place.
    private string prefabPath;

    public int Type {
        get { return type; }
        set { type = value; }
    }

    /// <summary>
    /// Puts the item (new or taken from the pool of prefabPath) on the road as the given type.
    /// </summary>
    public void Place(string prefabPath, int type, Vector3 position) {
        this.prefabPath = prefabPath;
        Type = type;
        transform.position = position;
        transform.eulerAngles = Vector3.zero;
        gameObject.SetActiveRecursively(true);
        if (collider != null) {
            collider.enabled = true;
        }
    }

    public bool HitTest(Bounds bounds) {
        if (!gameObject.active) {
            return false;
        }
        Collider c = collider;
        if (c == null || !c.enabled) {
            return false;
        }
        return c.bounds.Intersects(bounds);
    }

    /// <summary>
    /// Hides the item and gives it back to its prefab's pool (an item not placed from a prefab is
    /// destroyed).
    /// </summary>
    public void Dispose() {
        // A glancing hit gave the obstacle a Rigidbody; without it the reused one can be knocked again.
        Rigidbody rigid = GetComponent<Rigidbody>();
        if (rigid != null) {
            Object.DestroyImmediate(rigid);
        }
        gameObject.SetActiveRecursively(false);
        if (prefabPath != null) {
            SafeObjPool<GameObject>.Add(prefabPath, gameObject);
        } else {
            Object.Destroy(gameObject);
        }
    }
}
