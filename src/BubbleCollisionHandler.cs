/*
 * Handles a bubble's contacts by physics layer. Layers 6 and 7 reflect its travel direction with a
 * sound. Layer 8 kills any player other than the owner and bounces off the owner. Layer 9 pops it
 * unless the object belongs to the owner. Contacts with layers 6 and 7 that last several physics
 * steps reverse the bubble and then pop it. Popping stops movement and triggers the POP animation,
 * and the popend state behaviour deactivates the object when that state exits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BubbleCollisionHandler : MonoBehaviour
{
    public BubbleMovement movement;
    public float length;
    public float force;
    public ownedBy owner;

    Rigidbody2D rb;

    public Animator animator;
    int frameCount = 0;
    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        int cLayer = collision.gameObject.layer;
        // Each new contact resets the count of steps the bubble has spent in contact.
        frameCount = 0;
        if (cLayer==6 || cLayer == 7)
        {
            Vector2 inDirection = movement.Direction;
            Vector2 inNormal = collision.contacts[0].normal;
            // The direction is mirrored about the contact normal; for example, (1,0) hitting a
            // wall with normal (-1,0) becomes (-1,0).
            Vector2 newDirection = Vector2.Reflect(inDirection, inNormal);

            // You can then update your moving object's velocity
            movement.Direction = newDirection.normalized;

            AudioManager.instance.PlayOneShot(cLayer == 7 ? FMODEvents.instance.BubbleOnBubble : FMODEvents.instance.BubbleOnWall, this.transform.position);
        }
        else if (cLayer==8)
        {
            if(collision.gameObject.TryGetComponent<DeathHandler>(out var deathHandler))
            {
                // The owner's own bubbles bounce off them like a wall instead of killing them.
                if (deathHandler.playerIndex != (int)owner)
                {
                    deathHandler.Die(gameObject);
                }
                else
                {
                    Vector2 inDirection = movement.Direction;
                    Vector2 inNormal = collision.contacts[0].normal;
                    Vector2 newDirection = Vector2.Reflect(inDirection, inNormal);

                    // You can then update your moving object's velocity
                    movement.Direction = newDirection.normalized;
                    AudioManager.instance.PlayOneShot(FMODEvents.instance.BubbleOnWall, this.transform.position);

                }
            }

        }
        else if(collision.gameObject.layer == 9)
        {
            if (collision.gameObject.TryGetComponent<DeathHandler>(out var deathHandler))
            {
                if (deathHandler.playerIndex != (int)owner)
                {
                    PopBubble();
                }
            }
            else
            {
                PopBubble();
            }
        }
    }

    private void OnCollisionStay2D(Collision2D other)
    {
        if (other.gameObject.layer == 6 || other.gameObject.layer == 7)
        {
            frameCount++;
            // From the third consecutive contact step the direction flips on every step, and past
            // ten steps the bubble pops, so it can't stay stuck in a wall.
            if (frameCount > 2)
            {
                movement.Direction = movement.Direction * -1;
                                
            }

            if (frameCount > 10)
            {
                PopBubble();
            }
        }
    }

    /// <summary>
    /// The trigger path applies the same layer 9 pop rule for colliders set as triggers.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.layer == 9)
        {
            if (other.gameObject.TryGetComponent<DeathHandler>(out var deathHandler))
            {
                if (deathHandler.playerIndex != (int)owner)
                {
                    PopBubble();
                }
            }
            else
            {
                PopBubble();
            }
        }
    }

    public void PopBubble()
    {
        AudioManager.instance.PlayOneShot(FMODEvents.instance.BubblePop, this.transform.position);
        // Disabling the collider stops further hits during the pop animation, and OnDisable
        // enables it again for pooled reuse.
        gameObject.GetComponent<Collider2D>().enabled = false;
        gameObject.GetComponent<Rigidbody2D>().linearVelocity = Vector2.zero;
        // Setting speed to 0 also stops BubbleMovement's start-up boost coroutine, since that
        // coroutine changes speed only while it is non-zero.
        gameObject.GetComponent<BubbleMovement>().speed = 0;
        animator.SetTrigger("POP");
    }

    IEnumerator FadeBubble()
    {
        SpriteRenderer sprite = this.GetComponent<SpriteRenderer>();

        float time = 0;

        while (time < .5f)
        {
            time += Time.deltaTime;
            // Alpha follows 0.5 − 2t, so it reaches zero at 0.25 s.
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, .5f - time/.5f);
            yield return null;
        }

        this.gameObject.SetActive(false);
    }
    private void OnDisable()
    {
        gameObject.GetComponent<Collider2D>().enabled = true;
    }
}
