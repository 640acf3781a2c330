/*
 * Drives a boss that rises into place, then runs an endless chain of state coroutines until its
 * health runs out. Rise moves the boss upward, enables its colliders and starts the initial state.
 * Each state coroutine ends by calling BossStateUpdate, which records the new state in the shared
 * state field and starts the next coroutine, so only one state chain runs at a time. Idle picks
 * the next state at random from attacks; Crying raises and lowers a water wall; Blep fires a ring
 * of pooled bubbles. Hits from layer 7 lower health, and Update runs the death cleanup once health
 * reaches zero.
 */
using System.Collections;
using C_Math.ShapeRandomisation;
using UnityEngine;
using UnityEngine.Animations;

namespace Boss
{
    public class Boss_Crybubble : MonoBehaviour
    {
        
        /// <summary>
        /// States the chain can be in; each value maps to one coroutine in BossStateUpdate.
        /// </summary>
        public enum BossState
        {
            IDLE,
            CRYING,
            BLEP,
        }
        
        public Animator animator;
        /// <summary>
        /// Pool that Idle draws the next state from; three entries of each state weight the draw by
        /// these counts, and Idle can follow Idle.
        /// </summary>
        public BossState[] attacks = new[]
        {
            BossState.IDLE,
            BossState.IDLE,
            BossState.IDLE,
            BossState.CRYING,
            BossState.CRYING,
            BossState.CRYING,
            BossState.BLEP,
            BossState.BLEP,
            BossState.BLEP,
        };
        /// <summary>
        /// State started once the rise finishes; afterwards it mirrors whatever BossStateUpdate
        /// last started.
        /// </summary>
        public BossState state = BossState.CRYING;
        [HideInInspector] public float OUTER_BULLET_RADIUS = 20;
        [HideInInspector] public float INNER_BULLET_RADIUS = 20;
        /// <summary>
        /// Offsets below and above the starting position that bound the rise; for example, startPos
        /// 2 and endPos 3 give a climb of 5 units.
        /// </summary>
        public float startPos;
        public float endPos;
        /// <summary>
        /// Enabled only after the rise completes.
        /// </summary>
        public Collider2D[] colliders;
        public GameObject prefabBullet;
        public float bossHeath = 50;
        public PlatformPathActivator pathActivator;
        public WaterRaiser waterRaiser;
        public MoonScaler moonScaler;
        
        /// <summary>
        /// Registers 40 pooled bullets before the rise begins, so the pool already holds bullets by
        /// the time Blep runs.
        /// </summary>
        void Start()
        {
            if (animator == null)
            {
                Debug.LogError("Animator not assigned", animator);
                gameObject.SetActive(false);
            }
            ObjectPool.Instance.AddPool(prefabBullet, 40);
            StartCoroutine(Rise());
        }
        
        void Update()
        {
            if (bossHeath <= 0)
            {
                BossDeath();
            }
        }

        #region Boss Final Rise 

        /// <summary>
        /// Steps the boss upward every 0.35 seconds instead of every frame, with each step scaled
        /// by the current frame's deltaTime times 3.
        /// </summary>
        IEnumerator Rise()
        {
            
            Vector3 initalPos;
            Vector3 endPosition;

            initalPos = transform.position - new Vector3(0, startPos, 0);
            endPosition = transform.position + new Vector3(0, endPos, 0);
            
            float traversalDistance = Vector3.Distance(initalPos, endPosition);
            float traversedDistance = 0;
            
            // The 0.002 tolerance stops the loop just short of the exact float distance; with a 5
            // unit climb and a deltaTime of 0.016, each step adds 0.24.
            while (traversedDistance < traversalDistance - 0.002f)
            {
                traversedDistance += traversalDistance * Time.deltaTime * 3;
                transform.position = initalPos + new Vector3(0, traversedDistance, 0);
                yield return new WaitForSeconds(0.35f);
            }
            
            foreach (var c in colliders)
            {
                c.enabled = true;
            }
            
            // Starts the state chain; from here on each state hands off to the next.
            BossStateUpdate(state);
        }

        #endregion
        
        #region Boss Event Chooser

        /// <summary>
        /// Sets state before starting the coroutine, so state already names the new state while its
        /// coroutine runs.
        /// </summary>
        void BossStateUpdate(BossState attack)
        {
            state = attack;
            switch (attack)
            {
                case BossState.IDLE:
                    StartCoroutine(STATE_Idle());
                    break;
                case BossState.CRYING:
                    StartCoroutine(STATE_Crying());
                    break;
                case BossState.BLEP:
                    StartCoroutine(STATE_Blep());
                    break;
            }
        }

        #endregion
        
        #region STATE: Idle state
        IEnumerator STATE_Idle()
        {
            yield return new WaitForSeconds(2.25f);
            // Takes the first element of the array returned by FisherYatesShuffle(10) as the next
            // state.
            BossStateUpdate(attacks.FisherYatesShuffle(10)[0]);
        }
        #endregion

        #region STATE: Crying State

        /// <summary>
        /// The wall is lowered only after raised reports true, and the path is deactivated only
        /// after raised reports false again, so the path stays active for the whole time the wall
        /// is up.
        /// </summary>
        IEnumerator STATE_Crying()
        {
            Debug.Log("Starting Crying State");
            animator.SetBool("CryAttack", true);
            pathActivator.ActivateRandomPath();
            //animation to spawn crying eyes
            yield return new WaitForSeconds(0.25f);
            StartCoroutine(waterRaiser.SpawnWaterWall(transform.position));
            // Polls once per frame until the water raiser reports the wall is up.
            while (!waterRaiser.raised)
                yield return null;
            
            yield return new WaitForSeconds(3.500f);
            animator.SetBool("OnCryEnded", true);
            animator.SetBool("CryAttack", false);
            StartCoroutine(waterRaiser.DespawnWaterWall(transform.position));
            
            while (waterRaiser.raised)
                yield return null;
            pathActivator.DeactivatePath();
            
            animator.SetBool("OnCryEnded", false);

            BossStateUpdate(BossState.IDLE);
        }

        #endregion

        #region STATE: Bleping state

        /// <summary>
        /// Bool flags are set in order and both are cleared together at the end, so the animator is
        /// back at its starting flags before Idle begins.
        /// </summary>
        IEnumerator STATE_Blep()
        {
            animator.SetBool("BlepStarted", true);
            yield return new WaitForSeconds(0.5f);
            // Requests 10 points at half of each radius; with the default of 20 that is 10 units.
            // Only the first set is passed to GenerateRing.
            Vector3[] points = SphericalRandomisation.RandomiseSequentialOnSphere(OUTER_BULLET_RADIUS / 2, 10, transform.position);
            Vector3[] points2 = SphericalRandomisation.RandomiseSequentialOnSphere(INNER_BULLET_RADIUS / 2, 10, transform.position);
            GenerateRing(points);
            yield return new WaitForSeconds(1.5f);
            animator.SetBool("BlepEnded", true);
            yield return new WaitForSeconds(0.5f);
            animator.SetBool("BlepStarted", false);
            animator.SetBool("BlepEnded", false);
            
            BossStateUpdate(BossState.IDLE);
        }
        
        void GenerateRing(Vector3[] points)
        {
            for (int i = 0; i < points.Length; i++)
                StartCoroutine(GenerateBullet(transform.position, points[i], OUTER_BULLET_RADIUS));
        }
        
        /// <summary>
        /// Pooled instances may lack the lifespan or movement component, so any missing one is
        /// added before it is configured.
        /// </summary>
        IEnumerator GenerateBullet(Vector3 bossPos, Vector3 spawnPos, float radius)
        {
            var bubble = ObjectPool.Instance.GetInstance(prefabBullet);
            // spawnPos is already a point on the ring around the boss.
            bubble.transform.position = spawnPos;

            bubble.TryGetComponent(out BubbleLifespan lifespan);
            if (lifespan == null)
            {
                lifespan = bubble.gameObject.AddComponent<BubbleLifespan>();
            }
            lifespan.lifetime = 15;
            
            bubble.TryGetComponent(out BubbleScaleController bScale);
            bScale.scale = Vector3.one * 0.5f;
            
            bubble.TryGetComponent(out BubbleMovement bubbleM);
            if (bubbleM == null)
                bubbleM = bubble.gameObject.AddComponent<BubbleMovement>();
            
            // Points from the boss centre toward the spawn point, so each bubble travels outward
            // from the ring.
            bubbleM.Direction = spawnPos - bossPos;
            bubbleM.speed = 100;
            
            // Activated only after every value is set, so the bubble starts with this
            // configuration.
            bubble.SetActive(true);
            AudioManager.instance.PlayOneShot(FMODEvents.instance.BubbleGun, transform.position);
            yield return new WaitForSeconds(3.5f);
        }
        #endregion

        #region Boss state cleanup, and on boss death handler 

        /// <summary>
        /// Deactivating the GameObject stops Update and every coroutine on it, so this cleanup runs
        /// once and no state chain continues afterwards.
        /// </summary>
        void BossDeath()
        {
            pathActivator.DeactivatePath();
            waterRaiser.DestroyCurrent();
            moonScaler.OnBossDeath();
            gameObject.SetActive(false);
        }

        #endregion

        #region Collision with bullet; damage management

        /// <summary>
        /// Each contact from a layer 7 object costs one health and deactivates that object; at the
        /// default 50 health, the boss dies on the fiftieth hit.
        /// </summary>
        public void OnCollisionEnter2D(Collision2D collision)
        {
            if (collision.gameObject.layer == 7)
            {
                bossHeath--;
                collision.gameObject.SetActive(false);
            }
        }

        #endregion

        #region Gizmos
        /// <summary>
        /// Marks the water raiser's lower and upper offsets around the boss, then draws both bullet
        /// radii in red.
        /// </summary>
        void OnDrawGizmos()
        {
            Vector3 initalPos;
            Vector3 endPosition;

            initalPos = transform.position - new Vector3(0, waterRaiser.minYWater, 0);
            endPosition = transform.position + new Vector3(0, waterRaiser.maxYWater, 0);
            
            Gizmos.DrawWireSphere(initalPos, 0.25f);
            Gizmos.DrawWireSphere(endPosition, 0.25f);
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(transform.position, OUTER_BULLET_RADIUS);
            Gizmos.DrawWireSphere(transform.position, INNER_BULLET_RADIUS);

        }
        #endregion
    }
}
