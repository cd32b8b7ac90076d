/*
 * Handles the player: keyboard walking, double jumps, ladder climbing, a rolling dodge and a mouse
 * attack that kills any enemy in range. Update reads input and sends it to Move, Jump,
 * HandleLadderMovement and Attack. Coroutines run the roll and the end of each attack. Collision
 * callbacks reset jumps, toggle ladder mode and call Die. Death stops physics, plays the death
 * animation and returns to the main menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerController : MonoBehaviour
{
    [Header("Movement")]
    public float moveSpeed = 5f;
    public float jumpForce = 5f;
    public float rollDistance = 2f;
    public float rollDuration = 0.5f;
    public float rollRotationSpeed = 720f;
    public float jumpApexThreshold = 0.5f;
    public float climbSpeed = 3f;           // Merdiven hizi

    public LayerMask monsterLayer;
    [Header("Combat")]
    public float attackRange = 2f;
    public float attackCooldown = 0.5f;
    /// <summary>
    /// This is how long isAttacking stays set after a swing, and it is shorter than attackCooldown.
    /// While it is set, horizontal speed is not zeroed when no key is held.
    /// </summary>
    public float attackDuration = 0.4f; // Toplam attacin suresini belirttik

    private float nextAttackTime;   //Attack kontrolu icin
    private int jumpCount;                  //Jump sayacı icin
    /// <summary>
    /// Any jump is allowed while jumpCount is below 2: one from the ground and one in the air.
    /// </summary>
    private const int maxJumpCount = 2;     //Maximum jump sayısı yani çift ziplayabilmek icin
    private bool isRolling;          
    private bool isOnLadder;
    private bool isAttacking;
    private bool isDead;
    private Rigidbody2D rigidbody2D;     
    private AudioSource audioSource;
    private Animator animator;
    
    void Awake()
    {
        // Components are cached in Awake so Start and the first Update can use them.
        rigidbody2D = GetComponent<Rigidbody2D>();
        audioSource = GetComponent<AudioSource>();
        animator = GetComponent<Animator>();
    }
    void Start()
    {
        if (rigidbody2D != null)
        {
            rigidbody2D.drag = 0f;
        }
    }
    
    // Yerdekimi kontolleri
    bool IsGrounded()
    {
        float rayLength = 0.5f;  
        // The ray starts 0.1 below the pivot and reaches 0.5 further. So the player counts as
        // grounded if Ground lies within 0.6 below the pivot.
        Vector3 rayStart = transform.position + Vector3.down * 0.1f; 

        int layerMask = LayerMask.GetMask("Ground");  //Layerda sadece yere bakiyoruz
        RaycastHit2D hit = Physics2D.Raycast(rayStart,Vector2.down,rayLength,layerMask);  //Oyuncudan aşagiya bir raycast firlatiyoruz
        
        Debug.DrawRay(rayStart, Vector2.down * rayLength, (hit.collider != null) ? Color.green : Color.red);
        return hit.collider != null && hit.collider.gameObject.layer == LayerMask.NameToLayer("Ground");
    }

    bool IsOnBounds()
    {
        float rayLength = 0.5f;  
        Vector3 rayStart = transform.position + Vector3.down * 0.1f;
        // This uses the same ray as IsGrounded but tests the Bounds layer. Jump refuses to fire
        // while it hits.
        int layerMask = LayerMask.GetMask("Bounds");
        RaycastHit2D hit = Physics2D.Raycast(rayStart, Vector2.down, rayLength, layerMask);

        return hit.collider != null;
    }

    void Update()
    {
        // While rolling, input is ignored, so the roll coroutine alone controls velocity and
        // rotation.
        if (isRolling || isDead) return;

        float moveDirection = 0;
        // D takes priority when both D and A are held.
        if (Input.GetKey(KeyCode.D)) 
        {
            moveDirection = 1f;
        }
        else if (Input.GetKey(KeyCode.A)) 
        {
            moveDirection = -1f;
        }

        float verticalInput = Input.GetAxis("Vertical");
        // On a ladder, W and Space do not take the jump branch. Only Space, inside
        // HandleLadderMovement, leaves the ladder and jumps.
        if (isOnLadder)
        {
            HandleLadderMovement(verticalInput);
        }
        else if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.W))
        {
            Jump();
        }

        if (moveDirection != 0)
        {
            Move(moveDirection);
        }
        // Atak hareketi olmadiginda yatay hareketi durdurduk
        else if (!isAttacking)
        {
            // This keeps the sideways speed a swing began with until attackDuration ends.
            StopHorizontalMovement();
        }

        if (Input.GetMouseButtonDown(0))
        {
            Attack();
        }

        UpdateAnimations();
    }

    void StopHorizontalMovement()
    {
        rigidbody2D.velocity = new Vector2(0, rigidbody2D.velocity.y);
    }

    void HandleLadderMovement(float verticalInput)
    {
        // Gravity is switched off so releasing the vertical keys leaves the player hanging in
        // place. ExitLadder sets gravity back to 1.
        rigidbody2D.gravityScale = 0f;
        rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x, verticalInput * climbSpeed);

        // Merdivenden ayrilip ziplamak icin space tusu
        if (Input.GetKeyDown(KeyCode.Space))
        {
            ExitLadder();
            Jump();
        }
    }

    void ExitLadder()
    {
        isOnLadder = false;

        rigidbody2D.gravityScale = 1f;
    }

    public void Jump()
    {
        // When grounded, the count is skipped. In the air, a ground jump sets jumpCount to 1, an
        // air jump sets it to 2, and a third is refused until a Ground collision resets it.
        if (IsGrounded() || jumpCount < maxJumpCount)
        {
            if (!IsOnBounds())
            {
                // This replaces the vertical speed instead of adding to it, so an air jump always
                // reaches jumpForce even while falling.
                rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x, jumpForce);
                jumpCount++;

                if (animator != null)
                {
                    animator.SetBool("IsJumping", true);
                }
            }
        }
    }

    public void Move(float moveDirection)
    {
        rigidbody2D.velocity = new Vector2(moveDirection * moveSpeed, rigidbody2D.velocity.y);

        if (moveDirection > 0)
        {
            // The sign of the x scale mirrors the sprite to face the direction of travel. The
            // magnitude 4 is the normal size, and Roll uses 3.
            transform.localScale = new Vector3(4, 4, 1);
        }
        else if (moveDirection < 0)
        {
            transform.localScale = new Vector3(-4, 4, 1);
        }

        // Sol Ctrl ile rolling baslatiliyor
        if (Input.GetKeyDown(KeyCode.LeftControl))
        {
            StartCoroutine(Roll(moveDirection));
        }
    }

    void UpdateAnimations()
    {
        if (animator != null)
        {
            animator.SetFloat("Speed", Mathf.Abs(rigidbody2D.velocity.x));
            animator.SetBool("IsRolling", isRolling);
        }
    }

    void Attack()
    {
        // The cooldown has not expired yet.
        if (Time.time < nextAttackTime)
        {
            return;
        }

        isAttacking = true;
        // The jump pose is saved and cleared so the attack animation can play, then
        // ResetAttackState restores it.
        bool wasJumping = animator != null && animator.GetBool("IsJumping");
        
        if (animator != null)
        {
            animator.SetBool("IsJumping", false);
            animator.SetTrigger("Attack");
        }

        // Every collider on monsterLayer within attackRange is hit in a single swing. Each Die
        // ignores repeat calls, so one enemy with several colliders dies once.
        Collider2D[] hitMonsters = Physics2D.OverlapCircleAll(transform.position, attackRange, monsterLayer);
        
        foreach (Collider2D monster in hitMonsters)
        {
            // Farkli monster tipleri icin kodlandı..
            MonsterAI melee = monster.GetComponent<MonsterAI>();
            RangedMonsterAI ranged = monster.GetComponent<RangedMonsterAI>();
            BossAI boss = monster.GetComponent<BossAI>();
            
            if (melee != null)
            {
                melee.Die();
            }
            if (ranged != null)
            {
                ranged.Die();
            }
            if (boss != null)
            {
                boss.Die();
            }
        }

        // The cooldown starts only after a swing that went through. A click blocked by the
        // cooldown does not extend it.
        nextAttackTime = Time.time + attackCooldown;
        
        StartCoroutine(ResetAttackState(wasJumping));
    }
    
    System.Collections.IEnumerator ResetAttackState(bool shouldRestoreJump)
    {
        yield return new WaitForSeconds(attackDuration);
        // After death, the attack state and jump pose are left as Die set them.
        if (!isDead)
        {
            isAttacking = false;
            if (shouldRestoreJump && animator != null)
            {
                animator.SetBool("IsJumping", true);
            }
        }
    }

    System.Collections.IEnumerator Roll(float direction)
    {
        isRolling = true;
        // rollDistance is used as a speed. With the defaults, the player covers about 2 × 0.5 = 1
        // unit if nothing else changes the velocity.
        float rollVelocity = direction > 0 ? rollDistance : -rollDistance;
        
        rigidbody2D.velocity = new Vector2(rollVelocity, rigidbody2D.velocity.y);

        float elapsedTime = 0f;
        
        // Player and Monster layers ignore each other during the roll, so the player passes
        // through enemies. This is switched back at the end of the coroutine.
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Monster"), true);
        
        if (animator != null)
        {
            animator.SetBool("IsRolling", true);
        }

        while (elapsedTime < rollDuration)
        {
            // This turns one full circle over rollDuration. For example, it reaches 180 degrees at
            // half the time. The negative sign for rightward rolls spins clockwise.
            float rotationAngle = Mathf.Lerp(0f, 360f, elapsedTime / rollDuration);
            transform.rotation = Quaternion.Euler(0, 0, rotationAngle * (direction < 0 ? 1 : -1));
            
            if (direction > 0)
                transform.localScale = new Vector3(3, 3, 1);
            else
                transform.localScale = new Vector3(-3, 3, 1);
            
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // The rotation is reset because the loop stops short of exactly 360 degrees.
        transform.rotation = Quaternion.Euler(0, 0, 0);
        
        // Duz yurumek icin devam scalı
        if (direction > 0)
            transform.localScale = new Vector3(4, 4, 1);
        else
            transform.localScale = new Vector3(-4, 4, 1);

        rigidbody2D.velocity = new Vector2(0, rigidbody2D.velocity.y);
        if (animator != null)
        {
            animator.SetBool("IsRolling", false);
        }
        
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Monster"), false);
        
        isRolling = false;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Touching Ground is the only thing that resets jumpCount, even if the Ground object is
        // reached from the side.
        if (collision.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            jumpCount = 0;
            if (animator != null)
            {
                animator.SetBool("IsJumping", false);
            }
        }
        
        // Touching an object tagged Monster or Trap kills the player unless it happens during a
        // roll.
        if (!isRolling)
        {
            if (collision.gameObject.CompareTag("Monster") || collision.gameObject.CompareTag("Trap"))
            {
                Die();
            }
        }
    }
    
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Ladder"))
        {
            isOnLadder = true;
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Ladder"))
        {
            // Leaving the ladder trigger also restores gravity, so the player falls instead of
            // floating.
            ExitLadder();
        }
    }

    public void Die()
    {
        // Repeated hits are ignored, so the scene load is scheduled only once.
        if (isDead) return;

        isDead = true;
        isAttacking = false;
        isRolling = false;
        
        if (rigidbody2D != null)
        {
            rigidbody2D.velocity = Vector2.zero;
            rigidbody2D.gravityScale = 0f;
            // Physics is stopped so the body stays where it died during the death animation.
            rigidbody2D.simulated = false;
        }

        if (animator != null)
        {
            animator.SetBool("IsJumping", false);
            animator.SetBool("IsRolling", false);
            animator.SetTrigger("Die");
            StartCoroutine(DelayedSceneLoad());
        }
        else
        {
            SceneManager.LoadScene("MainMenu");
        }
    }

    System.Collections.IEnumerator DelayedSceneLoad()
    {
        // The menu loads after 1.6 seconds, giving the Die animation time to play.
        yield return new WaitForSeconds(1.6f);
        Destroy(gameObject);
        SceneManager.LoadScene("MainMenu");
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, attackRange);
    }
}
