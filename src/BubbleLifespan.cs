/*
 * Counts a bubble's lifetime down each frame and, at zero, pops it through BubbleCollisionHandler
 * when one is present, or else deactivates it. lifetime is cleared on expiry and on disable, so
 * the shooter must set it again before each activation, or the bubble expires on its first Update.
 */
using UnityEngine;

public class BubbleLifespan : MonoBehaviour
{
    public float lifetime;
    [SerializeField] private float currentLifetime;

    public void Start()
    {
        currentLifetime = lifetime;
    }

    public void OnEnable()
    {
         currentLifetime = lifetime;
    }

    public void Update()
    {
        currentLifetime -= Time.deltaTime;
        if (currentLifetime <= 0)
        {
            lifetime = 0;
            currentLifetime = 0;
           if( gameObject.TryGetComponent<BubbleCollisionHandler>(out var collhndl))
            {
                collhndl.PopBubble();
            }else
            gameObject.SetActive(false);
        }
    }

    public void OnDisable()
    {
        lifetime = 0;
        currentLifetime = 0;
    }
}
