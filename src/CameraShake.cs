/*
 * Shakes the main camera as a coroutine, so it must be started with StartCoroutine. For 0.3
 * seconds it moves the camera each frame by a random x and y offset of up to 0.3 units, then puts
 * the camera back at its starting position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public IEnumerator Shake()
    {
        float elapsed = 0.0f;

        float damper;

        float duration = 0.3f;
        float magnitude = 0.3f;

        // Read once, before the loop, so the reset after the loop undoes every offset, including
        // when the loop ends early.
        Vector3 originalCamPos = Camera.main.transform.position;

        while (elapsed < duration)
        {
            // A zero timeScale means the game is paused, so the shake stops at once; the position
            // is still restored after the loop.
            if (Time.timeScale == 0.0f)
            {
                break;
            }
            elapsed += Time.deltaTime;
            float percentComplete = elapsed / duration;
            // The damper stays at 1 until 75% of the duration has passed, then falls linearly to
            // 0. For example, at 87.5% it is 1 - (3.5 - 3) = 0.5.
            damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

            // map value to [-1, 1]
            float x = Random.value * 2.0f - 1.0f;
            float y = Random.value * 2.0f - 1.0f;
            x *= magnitude * damper;
            y *= magnitude * damper;

            Camera.main.transform.position = new Vector3(x + originalCamPos.x, y + originalCamPos.y, originalCamPos.z);

            yield return null;
        }

        Camera.main.transform.position = originalCamPos;
    }
}
