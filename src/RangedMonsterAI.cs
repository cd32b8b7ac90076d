/*
 * A stationary enemy that turns to face the player and fires projectiles when the player is close
 * enough. Update switches between active and inactive by distance, turns to face the player and
 * calls TryShoot. TryShoot spawns a Projectile and sets its direction. Die stops it and removes it
 * after its death animation.
 */
using UnityEngine;

public class RangedMonsterAI : MonoBehaviour
{
    [Header("Detection")]
    public float detectionRadius = 7f;
    public float attackRange = 5f;  
    
    [Header("Combat")]
    public float attackCooldown = 2f; // saldiri icin sure
    public float projectileSpeed = 5f;       
    public GameObject projectilePrefab;
    public Transform projectileSpawnPoint;
    
    private float nextAttackTime;           // Saldiri arasindaki sure icin
    private bool isActive;                  // Aktif
    private bool isDying;
    private Transform player;               // player
    public float deathAnimationDuration = 1.6f;
    private Animator animator;
    private SpriteRenderer spriteRenderer;
    private Collider2D monsterCollider;
    private Rigidbody2D rb;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        rb = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        monsterCollider = GetComponent<Collider2D>();
        // The object tagged Player must exist when Start runs, or reading .transform throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void Update()
    {
        if (player == null || isDying) return;

        float distance = Vector2.Distance(transform.position, player.position);

        // Active from detectionRadius in and inactive past 1.5 times detectionRadius. With 7, that
        // is 7 and 10.5, so between 7 and 10.5 the state stays as it was.
        if (distance <= detectionRadius)
        {
            isActive = true;
        }
        else if (distance > detectionRadius * 1.5f)
        {
            isActive = false;
        }

        if (isActive)
        {
            // Facing is updated every active frame, even beyond attackRange.
            FacePlayer();

            // Karakterin attack yapabilmesi icin koşul....
            if (distance <= attackRange)
            {
                TryShoot();
            }
        }
    }
    void FacePlayer()
    {
        spriteRenderer.flipX = player.position.x - transform.position.x > 0;
    }

    void TryShoot()
    {
        if (Time.time >= nextAttackTime)
        {
            // The cooldown is set before spawning, so the next shot is at least attackCooldown
            // away.
            nextAttackTime = Time.time + attackCooldown;
            
            // Falls back to the monster's own position when no spawn point is assigned.
            Vector2 spawnPos = projectileSpawnPoint != null ? projectileSpawnPoint.position : transform.position;
            // Aims at where the player is at the moment of firing. The shot does not follow the
            // player afterwards.
            Vector2 shootDirection = ((Vector2)player.position - spawnPos).normalized;
            
            GameObject projectile = Instantiate(projectilePrefab, spawnPos, Quaternion.identity);
            Projectile projScript = projectile.GetComponent<Projectile>();
            // The prefab must carry a Projectile component. Its Initialize sets both the motion
            // and the sprite's rotation.
            projScript.Initialize(shootDirection, projectileSpeed);
        }
    }
    public void Die()
    {
        // Repeated hits are ignored, so the destroy is scheduled only once.
        if (isDying) return;
        isDying = true;
        isActive = false;

        if (monsterCollider != null)
        {
            monsterCollider.enabled = false;
        }
        
        if (rb != null)
        {
            rb.velocity = Vector2.zero;
            rb.simulated = false;
        }

        if (animator != null)
        {
            animator.SetTrigger("Die");
            // DestroyMonster is invoked by its string name after the Die animation's delay, which
            // can be changed in the Inspector.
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

        // Cyan marks the radius beyond which the monster becomes inactive.
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(transform.position, detectionRadius * 1.5f);
    }
}
