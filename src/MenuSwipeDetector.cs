using UnityEngine;
using System;

/// <summary>
/// Menu swipe detector.
/// This class is used to calculate and determine the direction of the swipe that the player has made
/// </summary>
public class MenuSwipeDetector : MonoBehaviour
{
    private Vector2 firstPressPos, secondPressPos, currentSwipe;
    /// <summary>
    /// Holds the last result. This class only overwrites it and never clears it.
    /// </summary>
    public string swipeDirection = String.Empty;

    private bool isOverUI = false;

    public void Start()
    {

    }

    public void Update()
    {

        if (Input.touches.Length > 0)
        {
            // Only the first touch is tracked.
            Touch t = Input.GetTouch(0);
            switch (t.phase)
            {
                case TouchPhase.Began:
                    // A swipe that starts over UI is ignored even if it ends elsewhere. The flag
                    // resets on release or when the touch is cancelled.
                    if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(t.fingerId))
                        isOverUI = true;

                    firstPressPos = new Vector2(t.position.x, t.position.y);
                    break;

                case TouchPhase.Ended:
                    secondPressPos = new Vector2(t.position.x, t.position.y);

                    if (!isOverUI)
                    {
                        CalculateSwipeRange();
                        Swipe();
                    }

                    isOverUI = false;
                    break;

                case TouchPhase.Canceled:
                    isOverUI = false;
                    break;
            }
        }
    }

    public void CalculateSwipeRange()
    {
        currentSwipe = new Vector3(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
        // Only the direction is kept. Any horizontal component counts, so a mostly vertical drag
        // still gives LEFT or RIGHT.
        currentSwipe.Normalize();
    }

    public void Swipe()
    {
        if (currentSwipe.x > 0)
        {
            swipeDirection = "RIGHT";
        }

        else if (currentSwipe.x < 0)
        {
            swipeDirection = "LEFT";
        }

        else
        {
            // Reached when x is exactly zero, as with a tap. swipeDirection keeps its previous
            // value.
            Debug.LogWarning("SwipeDetector -- No direction is found! Current swipe: " + currentSwipe + ". Try checking if-else parameter!");
        }
    }
}
