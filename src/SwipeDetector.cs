/*
 * Turns the first touch on screen into public gesture fields. A release sets swipeDirection to
 * TAP, UP, DOWN, LEFT or RIGHT, while a touch that moved downward and then stopped sets isHolding,
 * whose release raises isReleasing instead. Touches that begin over a UI element produce no tap or
 * swipe on release. swipeDirection and isReleasing are never cleared here, so resetting them is
 * left to whatever reads them.
 */
using UnityEngine;

public class SwipeDetector : MonoBehaviour {

    private Vector2 firstPressPos;
    private Vector2 secondPressPos;
    private Vector2 currentSwipe;
    private Vector2 swipePosDiff;
    /// <summary>
    /// A stationary finger is only tested for a hold after this many seconds of touch.
    /// </summary>
    private float minAccTime = 0.1f;

    public string swipeDirection = string.Empty;
    private float accumulateTime;

    public bool isClicking;
    public bool isHolding;
    public bool isReleasing;
    public bool isOverUI;

    //------------------------------------------------------//

    public void Start()
    {
        isClicking = false;
        isHolding = false;
        isOverUI = false;
    }

    // Update is called once per frame
    public void Update () {
        if (Input.touches.Length > 0)
        {
            Touch detectedTouch = Input.GetTouch(0);
            // Time accumulates across every phase of a touch and is reset when it ends.
            accumulateTime += Time.deltaTime;

            switch (detectedTouch.phase)
            {
                //start.
                case TouchPhase.Began:
                    firstPressPos = new Vector2(detectedTouch.position.x, detectedTouch.position.y);

                    // The flag suppresses tap and swipe on release, but the stationary hold check
                    // does not read it, so a hold can still start over UI.
                    if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(detectedTouch.fingerId))
                    {
                        isOverUI = true;
                    }
                    break;

                //hold.
                case TouchPhase.Stationary:
                    // A finger that never moved gives a zero vector and fails the downward test,
                    // so a hold needs a downward drag within the ±0.5 x band before the finger
                    // stops.
                    if (accumulateTime >= minAccTime)
                    {
                        secondPressPos = new Vector2(detectedTouch.position.x, detectedTouch.position.y);
                        CalculateSwipeRange();

                        if (CheckSwipeDown())
                        {
                            isHolding = true;
                        }
                    }
                    break;

                //release.
                case TouchPhase.Ended:
                    // Click must run before Swipe, because Swipe reports TAP whenever isClicking
                    // is set. For example, a 3-pixel move released after 0.1 s reads TAP, while a
                    // 40-pixel move to the right after 0.3 s reads RIGHT.
                    if (!isHolding)
                    {
                        secondPressPos = new Vector2(detectedTouch.position.x, detectedTouch.position.y);
                        CalculateSwipeRange();

                        if(!isOverUI && accumulateTime < 0.15f)
                        {
                            Click(detectedTouch.deltaPosition);
                        }

                        if (!isOverUI)
                        {
                            Swipe();
                        }

                    }
                    else
                    {
                        // Ending a hold skips tap and swipe detection and reports only
                        // isReleasing.
                        isHolding = false;
                        isClicking = false;
                        isReleasing = true;
                    }

                    // Reset after each touch so that the next touch starts its own UI check and
                    // timer.
                    isOverUI = false;
                    accumulateTime = 0;
                    break;

                // A touch cancelled by the system gives no tap or swipe; its UI flag and time are cleared.
                case TouchPhase.Canceled:
                    isOverUI = false;
                    accumulateTime = 0;
                    break;

            }
        }
    }//update.

    //CUSTOM FUNCTION AREA.
    public void CalculateSwipeRange()
    {
        // currentSwipe keeps only the direction after normalizing, while swipePosDiff keeps the
        // pixel offset used by the 5-pixel tap test.
        currentSwipe = (new Vector3(secondPressPos.x - firstPressPos.x,
    secondPressPos.y - firstPressPos.y));
        swipePosDiff = currentSwipe;
        currentSwipe.Normalize();

    }

    private void Click(Vector2 deltaPos)
    {
        isHolding = false;
        Debug.Log(swipePosDiff);
        if(Mathf.Abs(swipePosDiff.x) < 5 && Mathf.Abs(swipePosDiff.y) < 5)
        {
            isClicking = true;
        }
        else
        {
            isClicking = false;
        }
    }

    /// <summary>
    /// The tests read the unit direction: |x| &lt; 0.5 means within 30° of vertical, and |y| &lt;
    /// 0.5 means within 30° of horizontal.
    /// </summary>
    public void Swipe()
    {
        if (isClicking)
        {
            swipeDirection = "TAP";
            isClicking = false;
            return;
        }
        //Up swipe.
        else if (currentSwipe.y > 0 && currentSwipe.x > -0.5f &&
            currentSwipe.x < 0.5f)
        {
            swipeDirection = "UP";
        }
        //Down swipe.
        else if (currentSwipe.y < 0 && currentSwipe.x > -0.5f &&
            currentSwipe.x < 0.5f)
        {
            swipeDirection = "DOWN";
        }
        //Right swipe.
        else if (currentSwipe.x > 0 && currentSwipe.y > -0.5f &&
            currentSwipe.y < 0.5f)
        {
            swipeDirection = "RIGHT";
        }
        //Left swipe.
        else if (currentSwipe.x < 0 && currentSwipe.y > -0.5f &&
            currentSwipe.y < 0.5f)
        {
            swipeDirection = "LEFT";
        }
        else
        {
            // Diagonals such as (0.71, 0.71) fall between the bands, as does a zero vector, and
            // they leave swipeDirection at its previous value.
            Debug.LogWarning("SwipeDetector -- No direction is found! Current swipe: " + currentSwipe + ". " +
                "Try checking if-else parameter!");
        }
        isClicking = false;
    }

    public bool CheckSwipeDown()
    {
        // Applies the same test as Swipe's DOWN branch, here used to detect a hold.
        if (currentSwipe.y < 0 && currentSwipe.x > -0.5f &&
            currentSwipe.x < 0.5f)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

}
