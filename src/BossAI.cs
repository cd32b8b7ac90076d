using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The boss chases and attacks the player like a melee monster, but its death also ends the run by
/// returning to the main menu.
/// </summary>
public class BossAI : MonoBehaviour
{
    public float detectionRadius = 5f;  // Yurume algilama alani
    public float moveSpeed = 3f;        // Hareket hizi

    public float attackRange = 1f;      // Saldiri alani
    public float attackCooldown = 0.5f; // Saldiri arasi suresi

    private float riseAnimationDuration = 0.5f;  // Yukselme saniyesi
    private float deathAnimationDuration = 3.5f;  // Olume kadar olan sure
    private bool isFirstActivation = true;
    
    private float nextAttackTime;
    private Vector3 startPosition;
    private bool isActive;
    private bool isRising;              // Yukselme animasyonu icin
    private bool isDying;               // Olme animasyonu icin
    private Transform player;           // Oyuncunun takibi icin
    private Rigidbody2D rb;             // Boss'un hareketi icin
    private SpriteRenderer spriteRenderer;
    private Animator animator;          // Animasyonlari almak icin
    private Collider2D monsterCollider;

    void Start()
    {
        startPosition = transform.position;
        rb = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();
        monsterCollider = GetComponent<Collider2D>();
        player = GameObject.FindGameObjectWithTag("Player").transform;
        
        rb.gravityScale = 1f;
        rb.constraints = RigidbodyConstraints2D.FreezeRotation;
    }

    void Update()
    {
        if (player == null || isDying) return;

        float distance = Vector2.Distance(transform.position, player.position);
        
        // Activation uses detectionRadius while deactivation uses 1.5 times detectionRadius. With
        // 5, it wakes at 5 and sleeps past 7.5, so the gap stops flicker at the edge.
        if (distance <= detectionRadius && !isActive && !isRising)
        {
            // Only the first activation plays the rise animation. Later wake-ups skip straight to
            // walking.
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

        // Between attackRange and detectionRadius the boss chases. Past detectionRadius it keeps
        // its velocity until it sleeps, then walks home.
        if (isActive && !isRising)
        {
            if (distance <= attackRange)
            {
                TryAttackPlayer();
                // Horizontal velocity is zeroed so the boss stands still while attacking, but
                // gravity still acts on the y axis.
                rb.velocity = new Vector2(0, rb.velocity.y);
            }
            else if (distance <= detectionRadius)
            {
                FollowPlayer();
            }
        }
        else
        {
            ReturnToStart();
        }
    }

    /// <summary>
    /// While rising, the boss neither moves nor attacks. The Invoke delay should match the length
    /// of the Rise clip.
    /// </summary>
    void StartRiseAnimation()
    {
        isRising = true;
        rb.velocity = Vector2.zero;
        if (animator != null)
        {
            animator.SetTrigger("Rise");
        }

        // Yukselme animtasyonu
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
    /// Sets the homeward velocity; Update keeps calling ReturnToStart while the boss is inactive, so
    /// it stops at its start.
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
        if (Time.time >= nextAttackTime)
        {
            if (animator != null)
            {
                animator.SetTrigger("Attack");
            }
            // Cooldown begins when the attack is triggered. At 0.5, attacks fire at most twice a
            // second while in range.
            nextAttackTime = Time.time + attackCooldown;
        }
    }

    void FollowPlayer()
    {
        // Mathf.Sign returns 1 for zero, so a player exactly above counts as being on the right.
        float directionX = Mathf.Sign(player.position.x - transform.position.x);
        rb.velocity = new Vector2(directionX * moveSpeed, rb.velocity.y);
        // flipX is true when facing right, so the sprite art is drawn facing left.
        spriteRenderer.flipX = directionX > 0;
    }

    void ReturnToStart()
    {
        float distanceToStart = startPosition.x - transform.position.x;
        // A 0.1 tolerance snaps the boss to its start x, so it does not jitter back and forth
        // across the point.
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
        // Guards against repeated hits from the player's overlap attack, so Die runs only once.
        if (isDying) return;

        isDying = true;
        isActive = false;
        // rb is dereferenced here before the null check below, so a Rigidbody2D is required.
        rb.velocity = Vector2.zero;

        if (monsterCollider != null)
        {
            monsterCollider.enabled = false;
        }

        //Boss'un durması icin rb devredisi bırakılıyor
        if (rb != null)
        {
            rb.simulated = false;
        }

        if (animator != null)
        {
            animator.SetTrigger("Die");
            // Destroy and the menu load wait for the death clip. With 3.5, the menu appears 3.5
            // seconds after the kill.
            Invoke("DestroyMonster", deathAnimationDuration);
        }
        else
        {
            DestroyMonster();
        }
    }

    void DestroyMonster()
    {
        // Destroy is deferred to the end of the frame, so the following scene load still runs.
        Destroy(gameObject);
        // canavarı yok edip ana menuye geçiyor.
        SceneManager.LoadScene("MainMenu");
    }
    
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, detectionRadius);
        
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, attackRange);

        Gizmos.color = Color.cyan;
        // Cyan marks the sleep radius, which is 1.5 times detectionRadius.
        Gizmos.DrawWireSphere(transform.position, detectionRadius * 1.5f);
    }
}
