/*
 * A melee enemy that sleeps at its spawn point until the player comes near. The first time, it
 * plays a rise animation before walking. After that it chases only along x, stops to attack when
 * close, and walks back to its start once the player is far enough away. Update drives the changes
 * between states through the isActive, isRising and isDying flags. Die freezes the enemy and
 * removes it after its death animation.
 */
using UnityEngine;

public class MonsterAI : MonoBehaviour
{
    public float detectionRadius = 5f;  
    public float moveSpeed = 3f;        

    public float attackRange = 1f;      
    public float attackCooldown = 0.5f; 

    /// <summary>
    /// CompleteRise runs this many seconds after the Rise trigger. Until then the monster neither
    /// chases nor sleeps.
    /// </summary>
    private float riseAnimationDuration = 0.83f;  
    private float deathAnimationDuration = 1.6f;  
    /// <summary>
    /// This is cleared by CompleteRise, so the rise plays only once. Each later wake goes straight
    /// to Activate.
    /// </summary>
    private bool isFirstActivation = true;
    
    private float nextAttackTime;       //Zaman kontrolu icin
    private Vector3 startPosition;      
    private bool isActive;              
    private bool isRising;
    private bool isDying;
    private Transform player;
    private Rigidbody2D rb;
    private SpriteRenderer spriteRenderer;
    private Animator animator;
    private Collider2D monsterCollider;
    void Start()
    {
        // This is the spawn point, which ReturnToStart walks back to along x only.
        startPosition = transform.position;
        rb = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();
        monsterCollider = GetComponent<Collider2D>();
        // The object tagged Player must exist when Start runs, or reading .transform throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        
        rb.gravityScale = 1f;
        // Frozen rotation keeps the body upright when it is pushed, while gravity still pulls it
        // onto the ground.
        rb.constraints = RigidbodyConstraints2D.FreezeRotation;
    }

    void Update()
    {
        // After Die, nothing here runs, so the frozen body is left alone until it is destroyed.
        if (player == null || isDying) return;

        float distance = Vector2.Distance(transform.position, player.position);
        
        // Wakes at detectionRadius and sleeps past 1.5 times detectionRadius. With 5, that is 5 to
        // wake and 7.5 to sleep.
        if (distance <= detectionRadius && !isActive && !isRising)
        {
            if (isFirstActivation)
            {
                StartRiseAnimation();
            }
            else
            {
                Activate();
            }
        }
        else if (distance > detectionRadius * 1.5f && isActive && !isRising)
        {
            Deactivate();
        }

        // While rising, the else branch runs ReturnToStart, which holds the monster still because
        // it has not yet left its start.
        if (isActive && !isRising)
        {
            // In range, horizontal speed is zeroed but vertical speed is kept, so gravity still
            // acts.
            if (distance <= attackRange)
            {
                TryAttackPlayer();
                rb.velocity = new Vector2(0, rb.velocity.y);
            }
            else if (distance <= detectionRadius)
            {
                // Between detectionRadius and the sleep radius, no branch sets velocity, so the
                // last chase speed carries on until Deactivate.
                FollowPlayer();
            }
        }
        else
        {
            ReturnToStart();
        }
    }

    void StartRiseAnimation()
    {
        isRising = true;
        // Stops any motion so the rise plays in place.
        rb.velocity = Vector2.zero;
        if (animator != null)
        {
            animator.SetTrigger("Rise");
        }

        // Yükselmek icin
        Invoke("CompleteRise", riseAnimationDuration);
    }

    void CompleteRise()
    {
        isRising = false;
        isFirstActivation = false;
        Activate();
    }

    void Activate()
    {
        isActive = true;
        if (animator != null)
        {
            animator.SetBool("IsWalking", true);
        }
    }

    /// <summary>
    /// Sets the homeward velocity; Update keeps calling ReturnToStart until the monster is back.
    /// </summary>
    void Deactivate()
    {
        isActive = false;
        ReturnToStart();
        if (animator != null)
        {
            animator.SetBool("IsWalking", false);
        }
    }

    void TryAttackPlayer()
    {
        // This sets only the Attack animator trigger and starts the cooldown. Nothing here damages
        // the player.
        if (Time.time >= nextAttackTime)
        {
            if (animator != null)
            {
                animator.SetTrigger("Attack");
            }
            nextAttackTime = Time.time + attackCooldown;
        }
    }

    void FollowPlayer()
    {
        // Mathf.Sign returns 1 for 0, so a player directly above sends the monster right.
        float directionX = Mathf.Sign(player.position.x - transform.position.x);
        rb.velocity = new Vector2(directionX * moveSpeed, rb.velocity.y);
        spriteRenderer.flipX = directionX > 0;
    }

    void ReturnToStart()
    {
        float distanceToStart = startPosition.x - transform.position.x;
        // The 0.1 dead zone with the snap below stops it from sliding back and forth across its
        // start. For example, 0.05 units off snaps straight to startPosition.x.
        if (Mathf.Abs(distanceToStart) > 0.1f)
        {
            float directionX = Mathf.Sign(distanceToStart);
            rb.velocity = new Vector2(directionX * moveSpeed, rb.velocity.y);
            spriteRenderer.flipX = directionX > 0;
        }
        else
        {
            rb.velocity = new Vector2(0, rb.velocity.y);
            transform.position = new Vector3(startPosition.x, transform.position.y, transform.position.z);
        }
    }

    public void Die()
    {
        // Repeated hits are ignored, so the destroy is scheduled only once.
        if (isDying) return;

        isDying = true;
        isActive = false;
        rb.velocity = Vector2.zero;

        if (monsterCollider != null)
        {
            // With the collider off and simulation stopped, the dying body no longer blocks or
            // touches the player.
            monsterCollider.enabled = false;
        }

        if (rb != null)
        {
            rb.simulated = false;
        }

        if (animator != null)
        {
            animator.SetTrigger("Die");
            // Destroy is delayed by deathAnimationDuration so the Die animation can play first.
            Invoke("DestroyMonster", deathAnimationDuration);
        }
        else
        {
            DestroyMonster();
        }
    }

    void DestroyMonster()
    {
        Destroy(gameObject);
    }
    
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, detectionRadius);
        
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, attackRange);

        // Cyan marks the sleep radius: Deactivate runs beyond it.
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(transform.position, detectionRadius * 1.5f);
    }
}
