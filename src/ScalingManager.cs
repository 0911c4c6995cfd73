/*
 * Coroutine that scales a GameObject's localScale from one vector to another over 0.3 seconds, one
 * step per frame; its timing lives in fields, so overlapping Scale runs on one component share
 * them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScalingManager : MonoBehaviour
{
    private float timeStarted;
    private float elapsedTime;
    private float percentage;
    

    private float duration = 0.3f; //the time in seconds you want the action to take.

    public IEnumerator Scale(GameObject obj, Vector3 startingScale, Vector3 targetScale)
    {

        percentage = 0f;
        timeStarted = Time.time;
        elapsedTime = 0f;

        // percentage is elapsed time over duration, so 0.15 s gives 0.5 and half the change; Lerp
        // clamps it, so the last frame sets exactly targetScale before the loop exits.
        while (true)
        {
            if (percentage >= 1)
            {
                break;
            }

            elapsedTime = (Time.time - timeStarted);
            percentage = elapsedTime / duration;

            obj.transform.localScale = Vector3.Lerp(startingScale, targetScale, percentage);
            yield return null;
        }
    }

}
