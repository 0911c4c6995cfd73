using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The engine's part around the scene: frames at 30 per second, a finger's gestures, key presses,
/// clicks on the UI, and what the screen shows.
/// </summary>
public static class Driver
{
    public const float FrameTime = 1f / 30f;
    static readonly Vector2 center = new Vector2(540f, 960f);

    public static void Wait(float seconds)
    {
        for (float passed = 0f; passed < seconds - FrameTime / 2f; passed += FrameTime)
        {
            Host.Frame(FrameTime);
        }
    }

    /// <summary>
    /// One frame with the finger in the given phase.
    /// </summary>
    public static void Touch(TouchPhase phase, Vector2 position, bool overUI = false)
    {
        Host.SetInput(new[] { new Touch { phase = phase, position = position } }, new KeyCode[0], overUI);
        Host.Frame(FrameTime);
    }

    public static void Tap()
    {
        Touch(TouchPhase.Began, center);
        Touch(TouchPhase.Ended, center);
    }

    /// <summary>
    /// A quick 200-pixel drag along the direction.
    /// </summary>
    public static void Swipe(Vector2 direction)
    {
        Touch(TouchPhase.Began, center);
        Touch(TouchPhase.Moved, center + direction * 100f);
        Touch(TouchPhase.Ended, center + direction * 200f);
    }

    /// <summary>
    /// The finger drops a little and stays there for the given seconds, then lifts.
    /// </summary>
    public static void Hold(float seconds)
    {
        Vector2 held = center + new Vector2(0f, -60f);
        Touch(TouchPhase.Began, center);
        Touch(TouchPhase.Moved, held);
        for (float passed = 0f; passed < seconds; passed += FrameTime)
        {
            Touch(TouchPhase.Stationary, held);
        }
        Touch(TouchPhase.Ended, held);
    }

    public static void Key(KeyCode key)
    {
        Host.SetInput(new UnityEngine.Touch[0], new[] { key }, false);
        Host.Frame(FrameTime);
    }

    /// <summary>
    /// A button's click, a toggle's flip or an event trigger's pointer-down on the object of that
    /// name that is on screen; false when there is none.
    /// </summary>
    public static bool Click(string name)
    {
        foreach (GameObject go in Host.Objects)
        {
            if (go.name == name && go.activeInHierarchy)
            {
                Toggle toggle = go.GetComponent<Toggle>();
                EventTrigger trigger = go.GetComponent<EventTrigger>();
                Button button = go.GetComponent<Button>();
                if (toggle != null)
                {
                    toggle.isOn = !toggle.isOn;
                }
                else if (trigger != null)
                {
                    trigger.OnPointerDown(new BaseEventData(EventSystem.current));
                }
                else if (button != null)
                {
                    button.onClick.Invoke();
                }
                else
                {
                    continue;
                }
                Host.Frame(FrameTime);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// While the fade overlay is a raycast target it takes every click.
    /// </summary>
    public static bool Blocked()
    {
        foreach (GameObject go in Host.Objects)
        {
            Image image = go.GetComponent<Image>();
            if (go.name == "FadeOverlay" && go.activeInHierarchy && image.raycastTarget)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// What the screen shows, by object path: texts, toggles, buttons and visible images.
    /// </summary>
    public static Dictionary<string, string> Screen()
    {
        Dictionary<string, string> shown = new Dictionary<string, string>();
        foreach (GameObject go in Host.Objects)
        {
            if (!go.activeInHierarchy)
            {
                continue;
            }
            string path = go.name;
            for (Transform parent = go.transform.parent; parent != null; parent = parent.parent)
            {
                path = parent.gameObject.name + "/" + path;
            }
            string label = path.Contains("Canvas/") ? go.name : path;
            Text text = go.GetComponent<Text>();
            Toggle toggle = go.GetComponent<Toggle>();
            Image image = go.GetComponent<Image>();
            if (text != null)
            {
                shown[path] = label + ": " + text.text;
            }
            else if (toggle != null)
            {
                shown[path] = (toggle.isOn ? "[x] " : "[ ] ") + label;
            }
            else if (go.GetComponent<Button>() != null)
            {
                shown[path] = "[" + label + "]";
            }
            else if (image != null && image.color.a > 0f)
            {
                shown[path] = "(" + label + ")";
            }
        }
        return shown;
    }
}
