/*
 * A projectile that flies in a straight line at a fixed speed and kills the player on contact.
 * RangedMonsterAI sets it moving by calling Initialize once.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    private Vector2 direction;
    private float speed;

    public void Initialize(Vector2 dir, float spd)
    {
        direction = dir.normalized;
        speed = spd;

        // Rotates the sprite's +x axis along its path. For example, a direction of (0, -1) gives
        // -90 degrees.
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.Euler(0, 0, angle);
    }

    void Update()
    {
        transform.Translate(direction * speed * Time.deltaTime, Space.World);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Triggers from anything not tagged Player are ignored, so the projectile passes through
        // them.
        if (other.CompareTag("Player"))
        {
            PlayerController player = other.GetComponent<PlayerController>();
            if (player != null)
            {
                player.Die();
            }
            Destroy(gameObject);
        }
    }
}
