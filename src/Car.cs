using System.Collections.Generic;
using UnityEngine;
using IceEngine.Utils;

/// <summary>
/// A moto of the other riders. The active ones ride ahead and kill the rider on contact; a hit one
/// (IsCollider) sinks and is no longer a target nor an obstacle.
/// </summary>
public class Car : MonoBehaviour {

    // Farthest z ahead of the rider at which a moto can be aimed at.
    public const float ATTACK_RANGE = 60f;
    // Largest x distance from the rider that counts as in the rider's line.
    public const float ATTACK_LINE_HALF_WIDTH = 1.5f;

    private static List<Car> activeCars = new List<Car>();

    // Pool key of the prefab this moto came from; null when not made from one.
    protected string prefabPath;

    public float Speed { get; set; }

    public bool IsCollider { get; set; }

    protected static List<Car> ActiveCars {
        get { return activeCars; }
    }

    /// <summary>
    /// Moves each active moto forward by its speed and drops those behind minZ; a hit one stays
    /// until its sink has ended.
    /// </summary>
    public static void UpdateActiveCars(float minZ) {
        List<Car> cars = ActiveCars;
        for (int i = cars.Count - 1; i >= 0; --i) {
            Car car = cars[i];
            // Destroyed with the level it rode in.
            if (car == null) {
                cars.RemoveAt(i);
                continue;
            }
            Transform trans = car.transform;
            trans.position += new Vector3(0, 0, car.Speed * Time.deltaTime);
            if (trans.position.z < minZ && !(car.IsCollider && Go.tweensWithTarget(trans).Count > 0)) {
                cars.RemoveAt(i);
                car.Recycle();
            }
        }
    }

    /// <summary>
    /// Whether the collider meets an active moto that was not hit.
    /// </summary>
    public static bool HitTestWithActiveCars(Collider other) {
        if (other == null) {
            return false;
        }
        foreach (Car car in ActiveCars) {
            if (!IsTarget(car)) {
                continue;
            }
            Collider c = car.collider;
            if (c != null && c.enabled && c.bounds.Intersects(other.bounds)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The nearest moto ahead of pos, in its line and within ATTACK_RANGE, not hit; null if none.
    /// </summary>
    public static Car FindSuitableMotoForAttack(Vector3 pos) {
        Car best = null;
        float bestDistance = ATTACK_RANGE;
        foreach (Car car in ActiveCars) {
            if (!IsTarget(car)) {
                continue;
            }
            Vector3 p = car.transform.position;
            float distance = p.z - pos.z;
            if (distance <= 0 || distance > bestDistance) {
                continue;
            }
            if (Mathf.Abs(p.x - pos.x) >= ATTACK_LINE_HALF_WIDTH) {
                continue;
            }
            best = car;
            bestDistance = distance;
        }
        return best;
    }

    /// <summary>
    /// Drops every moto.
    /// </summary>
    public static void ClearActiveCars() {
        foreach (Car car in ActiveCars) {
            if (car != null) {
                car.Recycle();
            }
        }
        ActiveCars.Clear();
    }

    private static bool IsTarget(Car car) {
        return car != null && !car.IsCollider && car.gameObject.active;
    }

    /// <summary>
    /// Shows or hides the mark ("SightGreen") of an aimed moto.
    /// </summary>
    public void ShowSightMark(bool value) {
        Transform mark = transform.Find("SightGreen");
        if (mark != null) {
            mark.gameObject.SetActiveRecursively(value);
        }
    }

    /// <summary>
    /// Hides the moto and gives it back to its prefab's pool.
    /// </summary>
    protected void Recycle() {
        // A sinking moto may still be tweened.
        Go.killAllTweensWithTarget(transform);
        gameObject.SetActiveRecursively(false);
        if (prefabPath != null) {
            SafeObjPool<GameObject>.Add(prefabPath, gameObject);
        } else {
            Object.Destroy(gameObject);
        }
    }
}
