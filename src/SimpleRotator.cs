using UnityEngine;

/// <summary>
/// Simple rotator.
/// This class rotates its object around the Y axis.
/// </summary>
public class SimpleRotator : MonoBehaviour
{
    /// <summary>
    /// Degrees per second around the Y axis, independent of frame rate. For example, 10 gives one
    /// full turn every 36 seconds.
    /// </summary>
    public float speed = 10;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        transform.Rotate(new Vector3(0, Time.deltaTime * speed, 0));
	}
}
