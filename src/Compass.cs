/*
 * Each frame, turns playerTransform toward the fixed point (0, 0, 10) and drives a UI needle from
 * the yaw of that rotation.
 */
using UnityEngine;

public class Compass : MonoBehaviour
{
    [SerializeField]
    private RectTransform CompassNeedle;

    [SerializeField]
    private Transform playerTransform;

    private Quaternion needleRotation;
    private Vector3 northDirection = new Vector3(0, 0, 10);

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {        
        playerTransform.LookAt(northDirection);

        Quaternion newRot = playerTransform.localRotation;

        // The yaw component moves into the roll slot with its sign flipped, so the needle spins
        // flat on the screen.
        newRot.z = -newRot.y;
        newRot.x = 0;
        newRot.y = 0;

        CompassNeedle.localRotation = newRot;
    }
}
