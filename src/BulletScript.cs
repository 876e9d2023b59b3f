using UnityEngine;

/// <summary>
/// Bullet or arrow that flies forward and damages the enemy it enters.
/// </summary>
public class BulletScript : MonoBehaviour
{
    public float defaultVelocity = 20f;
    public float damage = 10f;

    void Update()
    {
        transform.Translate(Vector3.forward * defaultVelocity * Time.deltaTime);
    }

    private void OnTriggerEnter(Collider other)
    {
        // Colliders tagged "NoArrowCollision" are passed through.
        if (other.tag != "NoArrowCollision")
        {
            Enemy enemy = other.GetComponent<Enemy>();
            if (enemy != null)
            {
                enemy.TakeDamage(damage);
            }
            Destroy(gameObject);
        }
    }
}
