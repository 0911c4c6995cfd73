using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the fade of the full-screen overlay. Played forward it clears the opaque overlay, so the
/// menu fades in at launch; played backwards it darkens the screen again.
/// </summary>
public class FadeManager : MonoBehaviour
{
    public Image fadeOverlay;
    public Tween fadeTween;

    private float duration = 0.5f;

    void Awake()
    {
        // Kept alive at either end so the transitions can play it again.
        fadeTween = fadeOverlay.DOFade(0f, duration).SetAutoKill(false);
    }
}
