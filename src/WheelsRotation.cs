/*
 * Spins this object about its local X axis, but only while the scene's ScanerController has
 * pullOver set.
 */
using UnityEngine;

public class WheelsRotation : MonoBehaviour {
    public float RotationSpeed;
    private ScanerController scanerController;

    void Start () {
        scanerController = FindObjectOfType<ScanerController>();
    }

    void Update () {
        if (scanerController.pullOver) {
            // Scaling by frame time makes RotationSpeed a rate in degrees per second.
            transform.Rotate (RotationSpeed * Time.deltaTime, 0, 0);
        }
    }


}
