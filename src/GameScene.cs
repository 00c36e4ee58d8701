using System.Collections.Generic;
using UnityEngine;
using IceEngine.Utils;

/// <summary>
/// The road: ground tiles that leapfrog ahead of the camera, and rows of items in the lanes ahead.
/// Items that the rider hits or leaves behind are disposed by Game.DetectCollisionWithItems.
/// </summary>
public class GameScene : MonoBehaviour {

    public const string GROUND_PREFAB = "Scene/Ground";
    // Length (z) of one ground tile; its position is its middle.
    public const float GROUND_LENGTH = 50f;
    public const int GROUND_NUM = 6;
    // z between two rows of items.
    public const float ROW_GAP = 20f;
    // Rows are laid from this far ahead of the camera (well before Game disposes items behind it)...
    public const float FIRST_ROW_AHEAD = 40f;
    // ...up to this far ahead.
    public const float FILL_AHEAD = 200f;
    // Coins in a line and the z between them.
    public const int COIN_LINE_NUM = 4;
    public const float COIN_GAP = 3f;
    // Degrees per second.
    private const float COIN_SPIN_SPEED = 180f;

    public static GameScene Instance;

    public List<Item> list_items = new List<Item>();
    private List<Transform> grounds = new List<Transform>();
    // z of the next row to lay.
    private float nextRowZ;

    private void Awake() {
        Instance = this;
    }

    private void OnDestroy() {
        if (ReferenceEquals(Instance, this)) {
            Instance = null;
        }
    }

    /// <summary>
    /// Lays the ground tiles from the camera forward and clears the items.
    /// </summary>
    public void InitScene() {
        DestroyGameScene();
        float z = ViewZ();
        if (grounds.Count == 0) {
            GameObject prefab = Resources.Load(GROUND_PREFAB) as GameObject;
            if (prefab == null) {
                Debug.LogError("can't find the ground prefab " + GROUND_PREFAB);
            } else {
                for (int i = 0; i < GROUND_NUM; i++) {
                    GameObject go = Object.Instantiate(prefab) as GameObject;
                    go.name = "Ground" + i;
                    go.transform.parent = transform;
                    grounds.Add(go.transform);
                }
            }
        }
        for (int i = 0; i < grounds.Count; i++) {
            Vector3 pos = grounds[i].position;
            pos.z = z + i * GROUND_LENGTH;
            grounds[i].position = pos;
        }
        nextRowZ = z + FIRST_ROW_AHEAD;
    }

    /// <summary>
    /// Keeps rows of items from FIRST_ROW_AHEAD to FILL_AHEAD ahead of the camera.
    /// </summary>
    public void GenerateAllItems() {
        float z = ViewZ();
        // After a stretch without generation (the run-in) start again ahead of the camera.
        if (nextRowZ < z + FIRST_ROW_AHEAD) {
            nextRowZ = z + FIRST_ROW_AHEAD;
        }
        while (nextRowZ <= z + FILL_AHEAD) {
            GenerateRow(nextRowZ);
            nextRowZ += ROW_GAP;
        }
    }

    /// <summary>
    /// One row: coins mostly, or obstacles (never in every lane), a cliff, nitro or a prop.
    /// </summary>
    private void GenerateRow(float z) {
        int laneNum = Global.LANES.Length;
        int lane = Random.Range(0, laneNum);
        int other = (lane + Random.Range(1, laneNum)) % laneNum;
        float r = Random.value;
        if (r < 0.45f) {
            AddCoinLine(lane, z);
        } else if (r < 0.7f) {
            AddItem(Item.OBSTACLE, lane, z);
            AddCoinLine(other, z);
        } else if (r < 0.8f) {
            // Obstacles in every lane but "lane".
            for (int i = 1; i < laneNum; i++) {
                AddItem(Item.OBSTACLE, (lane + i) % laneNum, z);
            }
        } else if (r < 0.87f) {
            AddItem(Item.OBSTACLE_CLIFF, lane, z);
        } else if (r < 0.93f) {
            AddItem(Item.NITRO, lane, z);
        } else {
            AddItem(Item.KNIFE + Random.Range(0, 3), lane, z);
        }
    }

    private void AddCoinLine(int lane, float z) {
        for (int i = 0; i < COIN_LINE_NUM; i++) {
            AddItem(Item.COIN, lane, z + i * COIN_GAP);
        }
    }

    private Item AddItem(int type, int lane, float z) {
        string path = "Item/" + Global.ITEM_NAME[type];
        GameObject prefab = Resources.Load(path) as GameObject;
        if (prefab == null) {
            Debug.LogError("can't find the item prefab " + path);
            return null;
        }
        GameObject go = SafeObjPool<GameObject>.Get(path);
        if (go == null) {
            go = Object.Instantiate(prefab) as GameObject;
            go.name = Global.ITEM_NAME[type];
        }
        Item item = go.GetComponent<Item>();
        // At the prefab's height: a knocked obstacle may have moved.
        item.Place(path, type, new Vector3(Global.LANES[lane], prefab.transform.position.y, z));
        list_items.Add(item);
        return item;
    }

    /// <summary>
    /// Ground tiles wholly behind the camera move to the front.
    /// </summary>
    public void UpdateGround() {
        if (grounds.Count == 0) {
            return;
        }
        float z = ViewZ();
        foreach (Transform ground in grounds) {
            if (ground.position.z + GROUND_LENGTH / 2 < z) {
                float frontZ = ground.position.z;
                foreach (Transform g in grounds) {
                    frontZ = Mathf.Max(frontZ, g.position.z);
                }
                Vector3 pos = ground.position;
                pos.z = frontZ + GROUND_LENGTH;
                ground.position = pos;
            }
        }
    }

    /// <summary>
    /// Spins the coins about y.
    /// </summary>
    public void UpdateItems() {
        float angle = COIN_SPIN_SPEED * Time.deltaTime;
        foreach (Item item in list_items) {
            if (item != null && item.Type == Item.COIN) {
                Vector3 euler = item.transform.eulerAngles;
                euler.y = (euler.y + angle) % 360f;
                item.transform.eulerAngles = euler;
            }
        }
    }

    /// <summary>
    /// Disposes every item on the road.
    /// </summary>
    public void DestroyGameScene() {
        for (int i = list_items.Count - 1; i >= 0; --i) {
            if (list_items[i] != null) {
                list_items[i].Dispose();
            }
        }
        list_items.Clear();
    }

    // z the road is laid from: the camera's, else the rider's, else this object's.
    private float ViewZ() {
        Camera cam = Camera.main;
        if (cam != null) {
            return cam.transform.position.z;
        }
        if (Game.mycar_transform != null) {
            return Game.mycar_transform.position.z;
        }
        return transform.position.z;
    }
}
