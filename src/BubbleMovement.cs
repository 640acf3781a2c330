/*
 * Drives a bubble by setting its rigidbody velocity from a normalized direction and a speed on
 * each physics step, then wraps its position through ObjectWrapping. An optional coroutine starts
 * the speed high and eases it back down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class BubbleMovement : MonoBehaviour
{
    [SerializeField]
    private Rigidbody2D _body2D;
    [SerializeField]
    private Vector2 direction;
    public float speed;

    public Vector2 Direction
    {
        get { return direction; }
        // Normalizing keeps speed as the only magnitude; a zero vector stays zero.
        set { direction = value.normalized; }
    }
    public void SetDirection(Vector2 direction)
    {
        this.direction = direction;
        this.direction.Normalize();
    }

    public void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so with speed 100 and a
        // 0.02 s step the velocity is 2 units per second.
        _body2D.linearVelocity = direction*speed * Time.deltaTime;
        transform.position = ObjectWrapping.Instance.Wrap(transform.position);

    }
    public float initialSpeedDuration = 1f;
    public float speedMultiplier = 2f;
    private float timer = 0f;
    public void ActivateInitialSpeed()
    {
        StartCoroutine(InitialSpeed());
    }

    IEnumerator InitialSpeed()
    {
        timer = 0f;
        // The speed starts at speed × speedMultiplier and eases linearly back to the original
        // speed; for example, 10 × 2 starts at 20 and is 15 halfway through.
        float newSpeed = speed * speedMultiplier;
        float oldSpeed = speed;
        while (timer < initialSpeedDuration)
        {
            timer += Time.deltaTime;
            // A speed of 0, set by PopBubble, is left alone, so a popped bubble is not sped up
            // again.
            if (speed != 0)
            {
                speed = Mathf.Lerp(newSpeed, oldSpeed, timer / initialSpeedDuration);
            }
            yield return new WaitForEndOfFrame();
        }
        if (speed != 0)
        {
            speed = oldSpeed;
        }
    }

    public void ApplyForceOverTime(Vector3 force, float speed, float time)
    {
        StartCoroutine(ForceApplication(force, speed, time));
    }

    IEnumerator ForceApplication(Vector3 force, float speed, float time) 
    {
        float current = 0;

        while (current < time) 
        {
            current += Time.deltaTime;
            // The force is added once per frame, scaled by speed and the frame time, until the
            // total time has passed.
            _body2D.AddForce(force * speed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
    }
}
