using UnityEngine;
using IceEngine.Utils;

/// <summary>
/// The other riders: Global.maxNpcCarNum motos kept ahead of the rider, slower than it, in the lanes.
/// </summary>
public class NpcCar : Car {

    public const string PREFAB = "Car/NpcMoto";
    // A new moto starts this far ahead of the rider.
    public const float SPAWN_MIN_AHEAD = 60f;
    public const float SPAWN_MAX_AHEAD = 150f;
    // No new moto this close (z) to another.
    public const float MIN_GAP = 20f;
    // Speed as a part of Global.START_CAR_SPEED.z.
    public const float MIN_SPEED_RATE = 0.4f;
    public const float MAX_SPEED_RATE = 0.7f;

    /// <summary>
    /// Adds motos until Global.maxNpcCarNum unhit ones ride ahead of the rider.
    /// </summary>
    public static void GenerateNpcCars() {
        Transform rider = Game.mycar_transform;
        if (rider == null) {
            return;
        }
        float riderZ = rider.position.z;
        int ahead = 0;
        foreach (Car car in ActiveCars) {
            if (car != null && !car.IsCollider && car.transform.position.z > riderZ) {
                ahead++;
            }
        }
        for (int i = ahead; i < Global.maxNpcCarNum; i++) {
            float z = riderZ + Random.Range(SPAWN_MIN_AHEAD, SPAWN_MAX_AHEAD);
            // Too close to another: try again on a later call.
            if (IsCrowded(z)) {
                continue;
            }
            Spawn(Global.LANES[Random.Range(0, Global.LANES.Length)], z);
        }
    }

    private static bool IsCrowded(float z) {
        foreach (Car car in ActiveCars) {
            if (car != null && Mathf.Abs(car.transform.position.z - z) < MIN_GAP) {
                return true;
            }
        }
        return false;
    }

    private static NpcCar Spawn(float x, float z) {
        GameObject prefab = Resources.Load(PREFAB) as GameObject;
        if (prefab == null) {
            Debug.LogError("can't find the npc moto prefab " + PREFAB);
            return null;
        }
        GameObject go = SafeObjPool<GameObject>.Get(PREFAB);
        bool reused = go != null;
        if (!reused) {
            go = Object.Instantiate(prefab) as GameObject;
            go.name = "NpcMoto";
        }
        go.SetActiveRecursively(true);
        // At the prefab's height: a hit moto sank.
        go.transform.position = new Vector3(x, prefab.transform.position.y, z);
        if (reused) {
            // A hit moto was darkened.
            Game.SetCarRecover(go.transform);
        }
        NpcCar car = go.GetComponent<NpcCar>();
        car.prefabPath = PREFAB;
        if (car.collider != null) {
            car.collider.enabled = true;
        }
        car.IsCollider = false;
        car.Speed = Global.START_CAR_SPEED.z * Random.Range(MIN_SPEED_RATE, MAX_SPEED_RATE);
        car.ShowSightMark(false);
        ActiveCars.Add(car);
        return car;
    }
}
