using UnityEngine;

public class RocketScript : MonoBehaviour
{
    public float defaultVelocity = 0.2f;
    public int lifetime = 10;

    public float blastRadius = 3f;
    public float blastForce = 3f;
    public float damage = 30f;

    private GameManager gm;

    void Awake()
    {
        // Destroys the rocket after lifetime seconds even if it never hits anything.
        Destroy(gameObject, lifetime);
        gm = GameObject.Find("Game Manager").GetComponent<GameManager>();
    }

    void Update()
    {
        // defaultVelocity is the move per 1/60 s, scaled by deltaTime, so the speed is the same at
        // any frame rate and the rocket holds still while paused.
        transform.Translate(Vector3.forward * defaultVelocity * 60f * Time.deltaTime);
    }

    private void OnTriggerEnter(Collider other)
    {
        // Colliders tagged "NoArrowCollision" are passed through without exploding.
        if (other.tag != "NoArrowCollision")
        {
            Collider[] colliders = Physics.OverlapSphere(transform.position, blastRadius);

            foreach (Collider c in colliders)
            {
                Rigidbody explosionRB = c.gameObject.GetComponent<Rigidbody>();
                if (explosionRB != null)
                {
                    explosionRB.AddExplosionForce(blastForce * 200, transform.position, blastRadius);
                }

                Enemy enemyTakesDmg = c.GetComponent<Enemy>();
                if (enemyTakesDmg != null)
                {
                    float distFromCenter = Vector3.Distance(transform.position, c.transform.position);
                    // Damage falls off with distance over 5 units, so an enemy at the centre takes the
                    // full 30.
                    enemyTakesDmg.TakeDamage(damage * (1 - distFromCenter / 5f));
                }
            }
            gm.SpawnExplosionParticle(transform.position);
            AudioManager.instance.playCategoryAtPos(AudioCategory.EXPLOSIONS, transform.position);
            Destroy(gameObject);
        }
    }
}
