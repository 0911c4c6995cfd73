/*
 * Moves the camera between the menu and game views in two legs through a middle anchor.
 * MovementManager.MoveAndRotate runs each leg, and each is awaited so the second leg begins only
 * after the first ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraRotation : MonoBehaviour
{
    [SerializeField] private GameObject startingPoint;
    [SerializeField] private GameObject middlePoint;
    [SerializeField] private GameObject endPoint;
    [SerializeField] private MovementManager movManager;
    [SerializeField] private GameObject menuCanvas;
    [SerializeField] private GameObject gameCanvas;
    public void RotateForward()
    {
        StartCoroutine(Forward());
    }

    public void RotateBackward()
    {
        StartCoroutine(Backward());
    }

    IEnumerator Forward()
    {
        yield return StartCoroutine(movManager.MoveAndRotate(gameObject, startingPoint, middlePoint));
        yield return StartCoroutine(movManager.MoveAndRotate(gameObject, middlePoint, endPoint));
    }


    IEnumerator Backward()
    {
        // The game canvas is hidden before the camera leaves, and the menu canvas returns only
        // after both legs finish.
        gameCanvas.SetActive(false);
        yield return StartCoroutine(movManager.MoveAndRotate(gameObject, endPoint, middlePoint));
        yield return StartCoroutine(movManager.MoveAndRotate(gameObject, middlePoint, startingPoint));
        menuCanvas.SetActive(true);
    }
}
