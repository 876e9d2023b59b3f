/*
 * Drives an automatic turret. Every half second it picks the nearest enemy-tagged object that lies
 * strictly between minRange and maxRange. Each frame it turns toward that target and starts a
 * firing coroutine if none is pending. The waitingForShot flag links the two: it is set when a
 * coroutine starts and cleared when the coroutine ends, or when Update stops all coroutines
 * because the turret is off or has nothing to shoot. The projectile prefab follows projectileType
 * through UpdateAmmoType.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TurretScript : MonoBehaviour
{
    [Header("Sets the type/fire type of turrets")]
    public TurretType turretType;

    [Header("Sets the type of projectile fired")]
    public ProjectileType projectileType;

    [Header("How fast the turret rotates")]
    public float rotationSpeed = 5f;
    /// <summary>
    /// This is rotationSpeed divided by 5 and is used as a per-second Lerp factor. The default of 5
    /// gives 1, so each frame moves deltaTime of the way.
    /// </summary>
    private float actualRotSpeed;

    [Header("What the turret will shoot at")]
    public Transform target;
    /// <summary>
    /// Set from outside the turret; when it is present, it replaces the nearest-enemy choice on
    /// every UpdateTarget pass.
    /// </summary>
    [HideInInspector]
    public Transform mainTarget;
    [HideInInspector]
    public Vector3 vec3target;

    [Header("How many seconds per shot/burst")]
    public float shootSpeed = 2f;

    [Header("Sets speed of projectile. Leave 0 for projectile's default speed")]
    public float projectileSpeed = 10f;

    [HideInInspector]
    public GameObject projectile;

    public GameObject bulletPrefab;
    public GameObject arrowPrefab;
    public GameObject rocketPrefab;

    private bool waitingForShot;

    [Header("Where to shoot projectiles from")]
    public Transform projectileSummonTransform;

    public bool turretIsOn;

    public float maxRange = 50f;
    public float minRange = 2f;

    /// <summary>
    /// Set only by UpdateTarget; it is true when the nearest enemy lies within range.
    /// </summary>
    private bool canShoot;

    public string enemyTag = "Enemy";

    AudioManager audioMG;

    /// <summary>
    /// Counts the single shots fired by ShotAndBurst. Once it reaches 3, the next cycle is a burst,
    /// and the burst resets it.
    /// </summary>
    private int shot = 0;

    private GameManager gm;

    void Start()
    {
        gm = FindObjectOfType<GameManager>();
        audioMG = GameObject.Find("Audio Manager").GetComponent<AudioManager>();

        actualRotSpeed = rotationSpeed / 5f;

        // With no assigned target, the main camera's transform is used, so vec3target below has a
        // position to read.
        if (target == null)
        {
            // A turret with no parent is named by itself.
            Debug.Log("WARNING: The target of " + (transform.parent != null ? transform.parent.name : name) + " hasn't been assigned! Targeting main camera.");
            target = Camera.main.transform;
        }

        UpdateAmmoType();
        vec3target = target.position;

        InvokeRepeating("UpdateTarget", 0f, .5f);
    }

    void UpdateTarget()
    {
        GameObject[] enemiesInScene = GameObject.FindGameObjectsWithTag(enemyTag);
        float shortestDistance = Mathf.Infinity;
        GameObject nearestTarget = null;

        foreach (GameObject enemy in enemiesInScene)
        {
            float distanceToEnemy = Vector3.Distance(transform.position, enemy.transform.position);
            if (distanceToEnemy < shortestDistance)
            {
                shortestDistance = distanceToEnemy;
                nearestTarget = enemy;
            }
        }

        // Both bounds are strict, so with the defaults an enemy at 1.5 or 50 units is ignored.
        // Only the nearest enemy is tested, so a nearer enemy inside minRange hides a farther one
        // that is in range.
        if (nearestTarget != null && shortestDistance < maxRange && shortestDistance > minRange)
        {
            target = nearestTarget.transform;
            canShoot = true;
        }
        else
        {
            target = null;
            canShoot = false;
        }

        // This override comes after canShoot is decided, so mainTarget is fired at only while some
        // enemy passes the range test.
        if (mainTarget != null)
        {
            target = mainTarget;
        }
    }

    void Update()
    {
        if (turretIsOn)
        {
            if (canShoot)
            {
                // The target object can be destroyed between passes. In that case the turret eases
                // back toward world forward without firing.
                if (target == null)
                {
                    transform.forward = Vector3.Lerp(transform.forward, Vector3.forward, actualRotSpeed * Time.deltaTime);
                    return;
                }

                // The direction points from the turret to the target, so the turret's forward
                // turns toward the target.
                Vector3 pos = target.position - transform.position;
                transform.forward = Vector3.Lerp(transform.forward, pos, actualRotSpeed * Time.deltaTime);

                if (!waitingForShot)
                {
                    Shoot();
                }
            }
            else
            {
                transform.forward = Vector3.Lerp(transform.forward, Vector3.forward, actualRotSpeed * Time.deltaTime);
                // Stopping the coroutines cancels any pending shot, and clearing the flag lets the
                // next engagement start a fresh cycle. The shot counter keeps its value.
                StopAllCoroutines();
                waitingForShot = false;
            }
        }
        else
        {
            transform.forward = Vector3.Lerp(transform.forward, Vector3.forward, actualRotSpeed * Time.deltaTime);
            StopAllCoroutines();
            waitingForShot = false;
        }
    }

    /// <summary>
    /// Runs in the editor when inspector values change, so the projectile prefab follows
    /// projectileType there as well.
    /// </summary>
    void OnValidate()
    {
        UpdateAmmoType();
    }

    public void ChangeAmmoType(ProjectileType type)
    {
        // Only the three known types are copied; any other value leaves projectileType unchanged
        // before the prefab is refreshed.
        if (type == ProjectileType.BULLET)
        {
            projectileType = ProjectileType.BULLET;
        }
        else if (type == ProjectileType.ARROW)
        {
            projectileType = ProjectileType.ARROW;
        }
        else if (type == ProjectileType.ROCKET)
        {
            projectileType = ProjectileType.ROCKET;
        }

        UpdateAmmoType();
    }

    public void UpdateAmmoType()
    {
        if (projectileType == ProjectileType.BULLET)
        {
            projectile = bulletPrefab;
        }
        else if (projectileType == ProjectileType.ARROW)
        {
            projectile = arrowPrefab;
        }
        else if (projectileType == ProjectileType.ROCKET)
        {
            projectile = rocketPrefab;
        }
    }

    public void Shoot()
    {
        // If turretType matches none of these, nothing starts, waitingForShot stays false, and
        // Update calls Shoot again on the next frame.
        if (turretType == TurretType.SINGLE_SHOT)
        {
            StartCoroutine(SingleShot());
        }
        else if (turretType == TurretType.SHOT_AND_BURST)
        {
            StartCoroutine(ShotAndBurst());
        }
        else if (turretType == TurretType.BURST)
        {
            StartCoroutine(Burst());
        }
    }

    IEnumerator SingleShot()
    {
        // StartCoroutine runs up to the first yield at once, so the flag is already set before
        // Update's next check.
        waitingForShot = true;

        // The delay comes before the shot, so a new engagement waits a full shootSpeed before it
        // first fires.
        yield return new WaitForSeconds(shootSpeed);

        Quaternion newRot = projectileSummonTransform.rotation;
        Vector3 newVec3 = newRot.eulerAngles;
        // Each Euler angle gets up to ±2 degrees of random spread around the muzzle's rotation.
        newVec3.x += Random.Range(-2f, 2f);
        newVec3.y += Random.Range(-2f, 2f);
        newVec3.z += Random.Range(-2f, 2f);
        newRot = Quaternion.Euler(newVec3);

        GameObject projectileInstance = Instantiate(projectile, projectileSummonTransform.position, newRot);
        // A positive projectileSpeed overrides the speed only on projectiles that carry a
        // BulletScript in their hierarchy; a value of 0 keeps the prefab's speed.
        if (projectileSpeed > 0 && projectileInstance.GetComponentInChildren<BulletScript>() != null)
        {
            projectileInstance.GetComponentInChildren<BulletScript>().defaultVelocity = projectileSpeed;
        }
        audioMG.playCategoryAtPos(AudioCategory.BLASTS, transform.position);

        waitingForShot = false;
    }

    IEnumerator ShotAndBurst()
    {
        waitingForShot = true;

        // With the default shootSpeed of 2, this fires three single shots 2 s apart, then a burst
        // after a 1 s wait with shots about 0.33 s apart.
        if (shot < 3)
        {
            yield return new WaitForSeconds(shootSpeed);

            Quaternion newRot = projectileSummonTransform.rotation;
            Vector3 newVec3 = newRot.eulerAngles;
            newVec3.x += Random.Range(-2f, 2f);
            newVec3.y += Random.Range(-2f, 2f);
            newVec3.z += Random.Range(-2f, 2f);
            newRot = Quaternion.Euler(newVec3);

            GameObject projectileInstance = Instantiate(projectile, projectileSummonTransform.position, newRot);
            if (projectileSpeed > 0 && projectileInstance.GetComponentInChildren<BulletScript>() != null)
            {
                projectileInstance.GetComponentInChildren<BulletScript>().defaultVelocity = projectileSpeed;
            }
            audioMG.playCategoryAtPos(AudioCategory.BLASTS, transform.position);

            shot++;
        }
        else
        {
            yield return new WaitForSeconds(shootSpeed / 2);

            for (int i = 0; i < 3; i++)
            {
                Quaternion burstNewRot = projectileSummonTransform.rotation;
                Vector3 burstNewVec3 = burstNewRot.eulerAngles;
                // Burst shots spread three times wider, at ±6 degrees per axis.
                burstNewVec3.x += Random.Range(-6f, 6f);
                burstNewVec3.y += Random.Range(-6f, 6f);
                burstNewVec3.z += Random.Range(-6f, 6f);
                burstNewRot = Quaternion.Euler(burstNewVec3);

                GameObject projectileInstance = Instantiate(projectile, projectileSummonTransform.position, burstNewRot);
                if (projectileSpeed > 0 && projectileInstance.GetComponentInChildren<BulletScript>() != null)
                {
                    projectileInstance.GetComponentInChildren<BulletScript>().defaultVelocity = projectileSpeed;
                }
                audioMG.playCategoryAtPos(AudioCategory.BLASTS, transform.position);

                // This wait also follows the last shot, so a burst cycle lasts shootSpeed/2 + 3 ×
                // shootSpeed/6, which equals shootSpeed.
                yield return new WaitForSeconds(shootSpeed / 6);
            }
            // The counter is reset only when a burst completes. A burst cut short by
            // StopAllCoroutines leaves shot at 3, so the next cycle is another burst.
            shot = 0;
        }

        waitingForShot = false;
    }

    IEnumerator Burst()
    {
        waitingForShot = true;

        // Uses the same timing as the burst in ShotAndBurst: with shootSpeed 2, a 1 s wait, then
        // three shots about 0.33 s apart, for 2 s per cycle.
        yield return new WaitForSeconds(shootSpeed / 2);

        for (int i = 0; i < 3; i++)
        {
            Quaternion burstNewRot = projectileSummonTransform.rotation;
            Vector3 burstNewVec3 = burstNewRot.eulerAngles;
            burstNewVec3.x += Random.Range(-6f, 6f);
            burstNewVec3.y += Random.Range(-6f, 6f);
            burstNewVec3.z += Random.Range(-6f, 6f);
            burstNewRot = Quaternion.Euler(burstNewVec3);

            GameObject projectileInstance = Instantiate(projectile, projectileSummonTransform.position, burstNewRot);
            if (projectileSpeed > 0 && projectileInstance.GetComponentInChildren<BulletScript>() != null)
            {
                projectileInstance.GetComponentInChildren<BulletScript>().defaultVelocity = projectileSpeed;
            }
            audioMG.playCategoryAtPos(AudioCategory.BLASTS, transform.position);

            yield return new WaitForSeconds(shootSpeed / 6);
        }

        waitingForShot = false;
    }
}
