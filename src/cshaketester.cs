/*
 * Starts a camera shake with the inspector's delay, duration and magnitude each time Space is
 * released.
 */
using UnityEngine;

public class CShakeTester : MonoBehaviour
{
    public float duration;
    public float delay;
    public float magnitude;
    public CShake cameraShake;

    private void Update()
    {
        if(Input.GetKeyUp(KeyCode.Space))
        {
            cameraShake.Shake(delay, duration, magnitude);
        }
    }
}
