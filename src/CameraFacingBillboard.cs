using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour
{
    public Camera m_Camera;

    // Use this for initialization
    void Start()
    {
        // Replaces any camera set in the Inspector with the main camera when play starts.
        m_Camera = Camera.main;
    }

    // Update is called once per frame
    void Update()
    {
        // Takes the camera's rotation rather than aiming at its position, so every billboard stays
        // parallel to the screen instead of turning toward a point.
        transform.LookAt(transform.position + m_Camera.transform.rotation * Vector3.forward,
            m_Camera.transform.rotation * Vector3.up);
    }
}
