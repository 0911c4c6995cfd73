using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MovementManager : MonoBehaviour
{
    private float duration = 1.0f; //the time in seconds you want the action to take.

    /// <summary>
    /// Moves obj from the start point's position and rotation to the end point's. The start pose
    /// is read once, so the moving object itself can be the start point.
    /// </summary>
    public IEnumerator MoveAndRotate(GameObject obj, GameObject startPoint, GameObject endPoint)
    {
        Vector3 startingPosition = startPoint.transform.position;
        Quaternion startingRotation = startPoint.transform.rotation;
        float timeStarted = Time.time;
        float percentage = 0f;

        while (percentage < 1)
        {
            percentage = (Time.time - timeStarted) / duration;

            obj.transform.position = Vector3.Lerp(startingPosition, endPoint.transform.position, percentage);
            obj.transform.rotation = Quaternion.Lerp(startingRotation, endPoint.transform.rotation, percentage);
            yield return null;
        }
    }
}
