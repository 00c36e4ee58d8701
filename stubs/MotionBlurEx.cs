// Stand-in for MotionBlurEx, the camera's motion-blur image effect: only its on/off switch
// (Behaviour.enabled) matters here.
using UnityEngine;

public class MotionBlurEx : MonoBehaviour {
}
