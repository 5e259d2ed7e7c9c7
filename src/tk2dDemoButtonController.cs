/*
 * Turns its object about its up axis each frame at a rate set by SpinLeft, SpinRight and
 * StopSpinning.
 */
using UnityEngine;

[AddComponentMenu("2D Toolkit/Demo/tk2dDemoButtonController")]
public class tk2dDemoButtonController : MonoBehaviour {
    float spinSpeed;

    void Update() {
        // The rate is scaled by frame time, so it is 4 degrees per second.
        transform.Rotate(Vector3.up, spinSpeed * Time.deltaTime);
    }

    void SpinLeft() {
        spinSpeed = 4f;
    }

    void SpinRight() {
        spinSpeed = -4f;
    }

    void StopSpinning() {
        spinSpeed = 0f;
    }
}
