/*
 * Camera effects that run as coroutines on Camera.main. Shake waits for a delay and then jitters
 * the camera around its starting position, easing the offset out over the last quarter of the
 * duration before restoring the position. ZoomToWinner eases the camera toward a winner's x and y
 * while its orthographic size moves to 5. It then snaps to the final values, waits two seconds and
 * asks GameManager to advance the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CShake : MonoBehaviour
{
    public void Shake(float time, float duration, float magnitude)
    {
        StartCoroutine(CameraShake(time, duration, magnitude));
    }

    IEnumerator CameraShake(float time, float duration, float magnitude)
    {
        yield return new WaitForSeconds(time);
        float elapsed = 0.0f;

        // The starting position is read after the delay, so the camera returns to wherever it
        // stood when shaking began.
        Vector3 originalCamPos = Camera.main.transform.position;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;

            float percentComplete = elapsed / duration;
            // The damper stays 1 until 75% of the duration, then falls linearly to 0; for example,
            // at 87.5% it is 4 × 0.875 − 3 = 0.5, giving damper 0.5.
            float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

            // map value to [-1, 1]
            float x = Random.Range(-1f, 1f);
            float x_value = x * magnitude;
            float y = Random.Range(-1f, 1f);
            float y_value = y * magnitude;
            x_value *= damper;
            y_value *= damper;

            // The offset from the starting position is limited to length 1; z stays as it was.
            Camera.main.transform.position = originalCamPos + Vector3.ClampMagnitude(new Vector3(x_value, y_value, 0), 1);
            yield return null;
        }

        Camera.main.transform.position = originalCamPos;
    }

    public void ZoomToWinner(float duration, Transform winner)
    {
        StartCoroutine(CameraZoom(duration, winner));
    }

    IEnumerator CameraZoom(float duration, Transform winner)
    {
        float elapsed = 0.0f;

        Vector3 originalCamPos = Camera.main.transform.position;

        float originalSize = Camera.main.orthographicSize;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;

            // map value to camera zoom
            float zoomAmount = 5;
            // The winner's position is read on each frame, so the camera follows a moving winner;
            // z stays at the camera's own depth.
            Camera.main.transform.position = Vector3.Lerp(originalCamPos, new Vector3(winner.position.x, winner.position.y, originalCamPos.z), elapsed / duration);
            Camera.main.orthographicSize = Mathf.Lerp(originalSize, zoomAmount, elapsed / duration);

            yield return null;
        }

        // The final values are set explicitly because elapsed / duration seldom lands exactly on
        // 1.
        Camera.main.transform.position = new Vector3(winner.position.x, winner.position.y, originalCamPos.z);
        Camera.main.orthographicSize = 5;

        yield return new WaitForSeconds(2f);

        GameManager.Instance.AdvanceScene();
    }
}
