/*
 * A player's bubble gun fires one pooled bullet per performed Shoot input, then locks itself until
 * a delay based on fire rate ends. Each shot takes an object from ObjectPool and sets its
 * lifespan, scale, movement, owner and sprite library before activating it. The aim comes from
 * SetDirection. Normal bubbles get a small sideways jitter and a start-up speed boost, and pins
 * are rotated to face their direction. The owner index, read from the parent PlayerInput, picks
 * the colour and is passed to the bullet's collision handler so the shooter's own bubbles don't
 * kill them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.U2D.Animation;

public class BasicBubbleGun : MonoBehaviour
{
    public GameObject bulletPrefab;
    public float bubbleSpeed;
    public float bubbleFireRate;
    public float BubbleLifespan;

    /// <summary>
    /// Random.Range takes the two bounds in either order, so this adds between a fifth and a sixth
    /// of bubbleSpeed; for example, a speed of 30 adds 5 to 6.
    /// </summary>
    float SpeedRand {  get { return Random.Range(bubbleSpeed / 5, bubbleSpeed / 6); }  }
    Vector2 bubbleDirection;

    public bool isPin;
    Color bubbleColor;
    private bool canFire = true;

    ownedBy owner;
    PlayerController pCont;

    [SerializeField] Animator anim;

    Color[] playerColors =
{
        Color.red,
        Color.blue,
        Color.green,
        Color.yellow
    };

    public SpriteLibraryAsset bubbleLibrary;

    private void Start()
    {
        ObjectPool.Instance.AddPool(bulletPrefab, 10);
        // The parent's PlayerInput index is cast to ownedBy; the same index also chooses the
        // colour and is compared with DeathHandler.playerIndex on hits.
        owner = (ownedBy)transform.parent.GetComponent<PlayerInput>().playerIndex;
        // For an int-backed enum, GetHashCode returns the underlying value, so indices 0–3 pick
        // red, blue, green or yellow.
        bubbleColor = playerColors[owner.GetHashCode()];
        bubbleColor.a = 0.5f;
        pCont = transform.parent.GetComponent<PlayerController>();
    }



    private void Update()
    {
        
    }

    public void SetDirection(Vector2 dir)
    {
        // Horizontal aim uses one fixed offset whatever the sign of x, and vertical aim puts the
        // gun 1.2 units above or below. A zero vector leaves the position unchanged.
        if (dir.x != 0)
        {
            transform.localPosition = new Vector3(1.4f, .5f, 0);
        }
        else if (dir.y != 0)
        {
            transform.localPosition = new Vector3(0, 1.2f * dir.y, 0);
        }
        bubbleDirection = dir;
    }

    public void OnShoot(InputAction.CallbackContext context)
    {

        if (context.performed && canFire)
        {
            Debug.Log("Shoot");
            // canFire stays false until FireDelay ends, so a press during the cooldown is ignored.
            canFire = false;
            anim.SetTrigger("SHOOT");

            GameObject bullet = ObjectPool.Instance.GetInstance(bulletPrefab);

            bullet.transform.position = this.gameObject.transform.position;

            BubbleLifespan bubbleLifespan;
            bullet.TryGetComponent(out bubbleLifespan);
            // Pooled bullets are reused, so each component is added only the first time it is
            // missing.
            if (bubbleLifespan == null)
            {
                bubbleLifespan = bullet.gameObject.AddComponent<BubbleLifespan>();
            }
            // This is set before SetActive(true) because BubbleLifespan.OnEnable copies lifetime
            // into its countdown, and the countdown resets lifetime to 0 on expiry or disable.
            bubbleLifespan.lifetime = BubbleLifespan;
            



            BubbleScaleController scaleController;
            bullet.TryGetComponent(out scaleController);
            // The length of the scale vector is capped at 3; for example, scaleModifier 1 gives
            // (2,2,2), length 3.46, which is clamped to about 1.73 on each axis.
            scaleController.scale = Vector3.ClampMagnitude(Vector3.one + (Vector3.one * pCont.scaleModifier), 3);

            BubbleMovement bubbleMovement;
            bullet.TryGetComponent(out bubbleMovement);
            if (bubbleMovement == null)
            {
                bubbleMovement = bullet.gameObject.AddComponent<BubbleMovement>();
            }

            BubbleCollisionHandler bubbleCH;
            if (isPin == false)
            {
                // Replaces x with a jitter in ±0.1 unless it is 1 or -1, otherwise does the same
                // to y. This changes the field, so the jitter carries into later shots until
                // SetDirection runs.
                if (Mathf.Abs(bubbleDirection.x) != 1)
                {
                    bubbleDirection.x = Random.Range(-.1f, .1f);
                }
                else if (Mathf.Abs(bubbleDirection.y) != 1)
                {
                    bubbleDirection.y = Random.Range(-.1f, .1f);
                }
            }
            else {
                // Pins skip the jitter and are rotated so that their local x axis points along the
                // firing direction.
                float angle = Mathf.Atan2(bubbleDirection.y, bubbleDirection.x) * Mathf.Rad2Deg;
                bullet.transform.rotation = Quaternion.Euler(0, 0, angle);
            }

            Debug.Log(bubbleDirection);

            bubbleMovement.Direction = bubbleDirection;

            bubbleMovement.speed = bubbleSpeed + SpeedRand;
            bullet.TryGetComponent(out bubbleCH);
            if(bubbleCH != null)
            {
               bubbleCH.owner = owner;
            }

            SpriteLibrary lib;
            bullet.TryGetComponent(out lib);
            if(lib != null)
            {
                lib.spriteLibraryAsset = bubbleLibrary;
            }

            bullet.SetActive(true);
            if(isPin == false)
            {
                // This comes after SetActive(true) because Unity cannot start the coroutine on an
                // inactive object. Pins keep a constant speed.
                bubbleMovement.ActivateInitialSpeed();
            }

            AudioManager.instance.PlayOneShot(isPin ? FMODEvents.instance.PinGun : FMODEvents.instance.BubbleGun, transform.position);
            StartCoroutine(FireDelay());
        }


    }

    IEnumerator FireDelay()
    {
        // rapidFire shortens the cooldown; when it is at least bubbleFireRate, the wait is zero or
        // negative and firing is re-enabled at once.
        yield return new WaitForSeconds(bubbleFireRate-pCont.rapidFire);
        canFire = true;
        
    }
}
