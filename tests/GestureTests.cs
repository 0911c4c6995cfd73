/*
 * Feeds scripted touch sequences through Driver to check how SwipeDetector, MenuSwipeDetector and
 * SwipeController classify strokes as taps, clicks, swipes and holds. The checks also cover
 * SimpleRotator's turning under Time.timeScale and the IsSameOrSubclassOf extension. Stroke builds
 * every gesture from one fixed start point, so each end point is also the stroke's displacement.
 * Fresh gives each test its own new detector object, and the tests read that detector's public
 * fields after each stroke.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// How a finger's touches become gestures, and the parts that no scene object needs.
/// </summary>
public class GestureTests : SceneTest
{
    /// <summary>
    /// Every stroke begins here, so an end of start + (40, -200) means a move of 40 right and 200
    /// down.
    /// </summary>
    static readonly Vector2 start = new Vector2(500f, 500f);

    /// <summary>
    /// Sends Began, then frames - 1 Moved events, then Ended. With frames = 1 there is no Moved at
    /// all, and with frames = 5 there are four. Only Began carries overUI.
    /// </summary>
    static void Stroke(Vector2 end, int frames = 1, bool overUI = false)
    {
        Driver.Touch(TouchPhase.Began, start, overUI);
        for (int i = 1; i < frames; i++)
        {
            Driver.Touch(TouchPhase.Moved, end);
        }
        Driver.Touch(TouchPhase.Ended, end);
    }

    static T Fresh<T>() where T : Component
    {
        T component = new GameObject(typeof(T).Name).AddComponent<T>();
        // Gives the new object time to start before any touch reaches it.
        Driver.Wait(0.1f);
        return component;
    }

    [Fact]
    public void SwipeDetectorReadsTapsSwipesAndHoldsButNotTouchesOnTheUI()
    {
        SwipeDetector swipes = Fresh<SwipeDetector>();
        Stroke(start);
        // A stroke that ends where it began reads as a tap.
        Assert.Equal("TAP", swipes.swipeDirection);
        // A slow swipe right after a tap is still a swipe.
        Stroke(start + Up * 200f, 5);
        Assert.Equal("UP", swipes.swipeDirection);
        Stroke(start);
        Stroke(start + Up * 200f, 2);
        Assert.Equal("UP", swipes.swipeDirection);
        // The longer axis decides the direction, so (40, -200) is DOWN and (200, 60) is RIGHT.
        Stroke(start + new Vector2(40f, -200f), 2);
        Assert.Equal("DOWN", swipes.swipeDirection);
        Stroke(start + Left * 200f, 2);
        Assert.Equal("LEFT", swipes.swipeDirection);
        Stroke(start + new Vector2(200f, 60f), 2);
        Assert.Equal("RIGHT", swipes.swipeDirection);
        // On an exact diagonal the horizontal axis wins.
        Stroke(start + new Vector2(150f, 150f), 2);
        Assert.Equal("RIGHT", swipes.swipeDirection);
        // A stroke that begins over the UI is ignored. The direction stays RIGHT, and isOverUI is
        // false again once it ends.
        Stroke(start + Up * 200f, 2, true);
        Assert.Equal("RIGHT", swipes.swipeDirection);
        Assert.False(swipes.isOverUI);

        // The touch drifts 50 down but reports Stationary. One Stationary update is not yet a
        // hold, and three are.
        Driver.Touch(TouchPhase.Began, start);
        Driver.Touch(TouchPhase.Stationary, start + Down * 50f);
        Assert.False(swipes.isHolding);
        Driver.Touch(TouchPhase.Stationary, start + Down * 50f);
        Driver.Touch(TouchPhase.Stationary, start + Down * 50f);
        Assert.True(swipes.isHolding);
        // Releasing sets isReleasing and clears isHolding but leaves the last swipe direction
        // unchanged.
        Driver.Touch(TouchPhase.Ended, start + Down * 50f);
        Assert.True(swipes.isReleasing);
        Assert.False(swipes.isHolding);
        Assert.Equal("RIGHT", swipes.swipeDirection);
    }

    [Fact]
    public void MenuSwipeCountsAnySidewaysLean()
    {
        MenuSwipeDetector swipes = Fresh<MenuSwipeDetector>();
        Stroke(start + Right * 200f);
        Assert.Equal("RIGHT", swipes.swipeDirection);
        // Only the sign of the sideways move counts here, so a 10-pixel lean left on a 300-pixel
        // climb reads as LEFT.
        Stroke(start + new Vector2(-10f, 300f));
        Assert.Equal("LEFT", swipes.swipeDirection);
        // A tap and a stroke begun over the UI both leave the previous direction in place.
        Stroke(start);
        Assert.Equal("LEFT", swipes.swipeDirection);
        Stroke(start + Right * 200f, 1, true);
        Assert.Equal("LEFT", swipes.swipeDirection);
    }

    [Fact]
    public void SwipeControllerTellsClicksFromSwipesWithinTwoSeconds()
    {
        SwipeController swipes = Fresh<SwipeController>();
        // A short move of (30, 20) counts as a click, while a 100-pixel move is a swipe.
        Stroke(start + new Vector2(30f, 20f));
        Assert.True(swipes.isClicking);
        Stroke(start + Up * 100f);
        Assert.False(swipes.isClicking);
        Assert.Equal("UP", swipes.swipeDirection);
        Stroke(start + new Vector2(-70f, 10f));
        Assert.Equal("LEFT", swipes.swipeDirection);
        Stroke(start + new Vector2(80f, -80f));
        Assert.Contains(swipes.swipeDirection, new[] { "DOWN", "RIGHT" });
        // The same 100 pixels spread over 70 updates is not read as UP.
        Stroke(start + Up * 100f, 70);
        Assert.NotEqual("UP", swipes.swipeDirection);
    }

    [Fact]
    public void SimpleRotatorTurnsWithScaledTime()
    {
        SimpleRotator rotator = Fresh<SimpleRotator>();
        float before = rotator.transform.eulerAngles.y;
        Driver.Wait(1f);
        // The rotator should turn 10 degrees about y per second, compared to two decimals. With
        // timeScale at 0 it does not turn.
        Assert.Equal(before + 10f, rotator.transform.eulerAngles.y, 2);
        Time.timeScale = 0f;
        Driver.Wait(1f);
        Assert.Equal(before + 10f, rotator.transform.eulerAngles.y, 2);
    }

    [Fact]
    public void SameOrSubclassOfFollowsTheComponentsType()
    {
        Component gold = Find<Text>("Gold");
        Assert.True(gold.IsSameOrSubclassOf<Text>());
        Assert.True(gold.IsSameOrSubclassOf<MonoBehaviour>());
        Assert.False(gold.IsSameOrSubclassOf<Button>());
        // A null component gives false rather than throwing.
        Assert.False(((Component)null).IsSameOrSubclassOf<Text>());
    }
}
