/*
 * Turns the first touch into a hold, a tap or a swipe direction for other components to read.
 * While a finger is down, Update counts its time and marks a hold once the finger stays still past
 * maxHoldTime. On release it measures the travel, flags a click when the travel is small and
 * otherwise picks UP, DOWN, LEFT or RIGHT. swipeDirection is never cleared here, so it keeps its
 * last value until a reader resets it.
 */
using UnityEngine;

public class SwipeController : MonoBehaviour
{

    private float startTime;
    private Vector2 startPos;

    public string swipeDirection = string.Empty;
    public string secondaryDirection = string.Empty;

    /// <summary>
    /// Seconds the current touch has lasted; reset to zero on release or cancel.
    /// </summary>
    public float accumulateTime;

    public float maxHoldTime = 0.5f;

    public bool isHolding;

    private float swipeTime;
    private float swipeDistVertical;
    private float swipeDistHorizontal;
    private float swipeValueX;
    private float swipeValueY;
    
    private float minSwipeDistY = 40f; //40f works most mostly, 100f for actual device
    private float minSwipeDistX = 60f; //60f works most mostly, 550f for actual device

    private float minSwipeTime = 0.13f;
    private float maxSwipeTime = 2f;

    private Touch touch;

    public bool isClicking; //i.e. neither hold nor swipe, but a simple click

    // Update is called once per frame
    void Update()
    {
        // Only the first touch is tracked; any other fingers are ignored.
        if(Input.touchCount > 0){
            touch = Input.touches[0];

            accumulateTime += Time.deltaTime;

      	    switch (touch.phase){
	        case TouchPhase.Began:
	            startPos = touch.position;
	            startTime = Time.time;
            break;

            case TouchPhase.Stationary:
                // A hold needs the finger to be still once 0.5 s have passed by default; time
                // keeps counting while it moves, so moving first and then stopping can still count
                // as a hold.
                if (accumulateTime >= maxHoldTime){
                    isHolding = true;
                }
            break;

            case TouchPhase.Ended:
                // Order matters: the distances must be measured before the click test, and a click
                // skips direction detection.
                AssignTouchValue();
                accumulateTime = 0;
                DetermineClick();
                if(!isClicking)
                    DetermineSwipeDirection();
                
                isHolding = false;
            break;

            // A cancelled touch gives no click or swipe, and the next touch starts afresh.
            case TouchPhase.Canceled:
                accumulateTime = 0;
                isHolding = false;
            break;

            }
        }
    }

    void AssignTouchValue(){
	    
	    swipeTime = Time.time - startTime;
	    // Per-axis travel as absolute pixel distances; Mathf.Sign returns 1 for zero, so only a
	    // strictly downward or leftward move gives -1.
	    swipeDistVertical = (new Vector3(0, touch.position.y, 0) - new Vector3(0, startPos.y, 0)).magnitude;
	    swipeDistHorizontal = (new Vector3(touch.position.x, 0, 0) - new Vector3(startPos.x, 0, 0)).magnitude;

	    swipeValueY = Mathf.Sign(touch.position.y - startPos.y);
	    swipeValueX = Mathf.Sign(touch.position.x - startPos.x);
    }

    void DetermineSwipeDirection(){
        // A swipe taking 2 s or longer gets no direction.
        if (swipeTime < maxSwipeTime){
	        // The longer axis wins only if it passes its own minimum: 50 px across and 45 px up is
	        // neither a click nor a swipe, since 45 is not under 40 and 50 is under the 60 px
	        // horizontal minimum.
	        if (swipeDistVertical > swipeDistHorizontal && swipeDistVertical > minSwipeDistY){
	            if (swipeValueY > 0){//Swipe Up
                    swipeDirection = "UP";
	            }else if (swipeValueY < 0){
                    swipeDirection = "DOWN";
                    Debug.Log(swipeDistHorizontal);
	            }
	        }
	        else if (swipeDistVertical < swipeDistHorizontal && swipeDistHorizontal > minSwipeDistX){
	            if (swipeValueX > 0){//Swipe right
                    swipeDirection = "RIGHT";
	            }else if (swipeValueX < 0){//Else Left
                    swipeDirection = "LEFT";
	            }
	        }
            else if(swipeDistVertical == swipeDistHorizontal){
                if (swipeValueY > 0 && swipeValueX > 0){
                    if(Random.value < 0.5f){
                        swipeDirection = "UP";
                    }else{
                        swipeDirection = "RIGHT";
                    }
                }else if(swipeValueY < 0 && swipeValueX > 0){
                    if(Random.value < 0.5f){
                        swipeDirection = "DOWN";
                    }else{
                        swipeDirection = "RIGHT";
                    }
                }else if(swipeValueY < 0 && swipeValueX < 0){
                    if(Random.value < 0.5f){
                        swipeDirection = "DOWN";
                    }else{
                        swipeDirection = "LEFT";
                    }
                }else if(swipeValueY > 0 && swipeValueX < 0){
                    if(Random.value < 0.5f){
                        swipeDirection = "UP";
                    }else{
                        swipeDirection = "LEFT";
                    }
                }
            }

        }

        // A DOWN result also logs which side the swipe leaned toward.
        if(swipeDirection == "DOWN"){
            DetermineSecondaryDirection();
        }

    }

    void DetermineClick(){
        // A click needs travel under both minimums, for example less than 60 px across and less
        // than 40 px up or down.
        if(swipeDistHorizontal < minSwipeDistX && swipeDistVertical < minSwipeDistY){
            isClicking = true;
        }else{
            isClicking = false;
        }
    }

    void DetermineSecondaryDirection(){
            Debug.Log(swipeDistHorizontal);

            if (swipeValueX > 0){//Swipe right
                Debug.Log("Dodge right");
            }else if (swipeValueX < 0){//Else Left
                Debug.Log("Dodge left");
            }
    }

}
