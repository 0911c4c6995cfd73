/*
 * Sways the camera between a middle, left and right anchor object during a fight. StartingUp snaps
 * the camera to the middle anchor, clears the stop and shake flags and starts PrefightInterval.
 * PrefightInterval waits out the tutorial panel on the first round, then four seconds, before it
 * runs Panning. Panning reads the public isPaused, isStopping and IsShaking flags every frame, so
 * other components steer it by setting them. GoToDefaultPosition hands the trip back to the middle
 * anchor to MovementManager.MoveAndRotate.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraPanMovement : MonoBehaviour
{
    [SerializeField] private GameObject leftTarget;
    [SerializeField] private GameObject middleTarget;
    [SerializeField] private GameObject rightTarget;
    [SerializeField] private MovementManager movManager;
    //! current position and rotation of the camera
    private Vector3 currentPoint;
    private Vector3 middlePoint;
    private Quaternion currentRotation;
    private Quaternion middleRotation;
    public bool isStopping;
    public bool isPaused;
    //! level variables
    public LevelData levelData;
    public GameObject tutorialPanel;

    private CameraShake camShake;

    private bool isShaken;
    /// <summary>
    /// Write-only; setting it true requests one shake, which Panning consumes and clears on its
    /// next frame.
    /// </summary>
    public bool IsShaking
    {
        set { isShaken = value; }
    }

    void Start()
    {
        middlePoint = middleTarget.transform.position;
        middleRotation = middleTarget.transform.rotation;
        currentPoint = middlePoint;
        currentRotation = middleRotation;
        camShake = GetComponent<CameraShake>();
    }

    public void StartingUp()
    {
        isStopping = false;
        isShaken = false;
        transform.position = middlePoint;
        transform.rotation = Quaternion.Euler(middleTarget.transform.eulerAngles);
        currentPoint = middlePoint;
        currentRotation = middleRotation;
        StartCoroutine(PrefightInterval());
    }
    IEnumerator PrefightInterval()
    {
        // The tutorial wait applies only when both round and multiplier are 1; otherwise only the
        // fixed four-second delay runs.
        if (levelData.round == 1 && levelData.multiplier == 1)
        {
            while (tutorialPanel.activeSelf)
            {
                yield return new WaitForEndOfFrame();
            }
        }
        yield return new WaitForSeconds(4f);
        yield return StartCoroutine(Panning());
    }

    IEnumerator Panning()
    {
        GameObject target = null;
        float duration = 4f;
        float percentage = 0;
        // The first leg heads left or right with about equal chance, starting from the middle
        // anchor.
        if (Random.Range(0f, 1f) <= 0.5f)
        {
            target = leftTarget;
        }
        else
        {
            target = rightTarget;
        }
        GameObject prevTarget = middleTarget;
        float timerStart = Time.time;

        while (true)
        {
            while (isPaused)
            {
                yield return new WaitForEndOfFrame();
            }
            // Breaking ends the coroutine, so StartingUp must run again to resume panning.
            if (isStopping)
            {
                break;
            }
            if (isShaken)
            {
                isShaken = false;
                yield return StartCoroutine(camShake.Shake());
            }
            // A leg has finished, so the next target is chosen. The route cycles middle, left,
            // middle, right, middle, left. For example, prevTarget middle with target left gives
            // target middle and prevTarget left, and then target right with prevTarget middle.
            if (percentage >= 1)
            {
                // Snapshot the actual pose so the next leg starts from where this one ended rather
                // than from an anchor.
                currentPoint = transform.position;
                currentRotation = transform.rotation;
                if (prevTarget == middleTarget)
                {
                    if (target == leftTarget)
                    {
                        target = middleTarget;
                        prevTarget = leftTarget;
                    }
                    else if (target == rightTarget)
                    {
                        target = middleTarget;
                        prevTarget = rightTarget;
                    }

                }
                else if (prevTarget == rightTarget)
                {
                    target = leftTarget;
                    prevTarget = middleTarget;
                }
                else if (prevTarget == leftTarget)
                {
                    target = rightTarget;
                    prevTarget = middleTarget;
                }

                percentage = 0;
                timerStart = Time.time;
            }
            // Progress comes from Time.time since the leg began, so frames spent paused or shaking
            // still count toward the four seconds. Lerp clamps any percentage above 1 to the
            // target pose.
            float currentTimer = Time.time - timerStart;
            percentage = currentTimer / duration;
            transform.position = Vector3.Lerp(currentPoint, target.transform.position, percentage);
            transform.rotation = Quaternion.Lerp(currentRotation, Quaternion.Euler(target.transform.eulerAngles), percentage);
            yield return null;
        }
    }

    public void GoToDefaultPosition()
    {
        StartCoroutine(movManager.MoveAndRotate(gameObject, gameObject, middleTarget));
    }
}
