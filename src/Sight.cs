using UnityEngine;

/// <summary>
/// The aiming mark (the camera's child "Sight"). While aiming it hangs over the aimed moto; a tap
/// then throws the prop in the rider's hand (Game's SIGHTING state).
/// </summary>
public class Sight : MonoBehaviour {

    // Where the mark hangs from the aimed moto.
    public Vector3 offset = new Vector3(0, 2.5f, 0);

    private Transform rider;

    public Transform MoveTarget { get; private set; }

    public Car MoveTargetCar { get; private set; }

    // The last aimed moto, kept by Reset (Game darkens it after the hit).
    public Transform MoveTargetPrevious { get; private set; }

    /// <summary>
    /// Aims at the car for the rider.
    /// </summary>
    public void Show(Transform rider, Car car) {
        if (car == null) {
            return;
        }
        if (MoveTargetCar != null && MoveTargetCar != car) {
            MoveTargetCar.ShowSightMark(false);
        }
        this.rider = rider;
        MoveTarget = car.transform;
        MoveTargetCar = car;
        gameObject.SetActiveRecursively(true);
        car.ShowSightMark(true);
        Follow();
    }

    /// <summary>
    /// A tap while aiming.
    /// </summary>
    public bool isShouldAttacking() {
        return MoveTarget != null && Input.GetMouseButtonDown(0);
    }

    /// <summary>
    /// While aiming: the aimed moto is no longer the one to attack (left the line or the range, was
    /// hit or dropped, or another came nearer).
    /// </summary>
    public bool isShouldChangeTarget() {
        if (MoveTargetCar == null) {
            return false;
        }
        if (rider == null) {
            return true;
        }
        return Car.FindSuitableMotoForAttack(rider.position) != MoveTargetCar;
    }

    /// <summary>
    /// Stops aiming and hides the mark; the target, if any, becomes MoveTargetPrevious.
    /// </summary>
    public void Reset() {
        if (MoveTarget != null) {
            MoveTargetPrevious = MoveTarget;
        }
        if (MoveTargetCar != null) {
            MoveTargetCar.ShowSightMark(false);
        }
        MoveTarget = null;
        MoveTargetCar = null;
        rider = null;
        gameObject.SetActiveRecursively(false);
    }

    private void LateUpdate() {
        Follow();
    }

    private void Follow() {
        if (MoveTarget != null) {
            transform.position = MoveTarget.position + offset;
        }
    }
}
