/*
 * Runs a hitscan gun. Fire1 casts a ray with random spread that damages an Enemy and pushes
 * rigidbodies. Firing is limited by a fire-rate timer, the magazine count and the animator state.
 * An empty magazine or the R key starts a timed reload. The shooting flag mirrors the animator's
 * Shoot states each frame, reloading is set only while the Reload coroutine runs, and the ammo
 * text is refreshed five times a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class shoot_reload : MonoBehaviour
{
    Animator anim;
    public ParticleSystem effects;

    // Ammo text to UI.
    public GameObject ammoText;
    public GameObject shootFrom;

    public float bulletsPerMag = 15f;
    public float bulletsInMag;

    public float reloadTime = 3.5f;

    public float fireRate = 0.5f;

    // Maximum Damage per shot. Can be exceeded with shotguns or other weapons with multiple projectiles.
    public float damage = 20f;
    public float range = 100f;
    // Amount of force for rigibody hit.
    public float hitForce = 30f;

    public GameObject reloadObject;
    public GameObject shootObject;
    public float reloadTimeDelay;
    /// <summary>
    /// Keeps the inspector delay so Reload can restore it after an empty-magazine reload has added
    /// 0.5 s.
    /// </summary>
    private float initialReloadTimeDelay;

    private float fireTimer;
    private bool reloading;
    private bool shooting;
    
    public float spreadRange = 0.01f;

    public float recoilAmount = 0.1f;

    public string gunName = "Glock 19";

    public static shoot_reload instance;

    private void Awake()
    {
        // A second copy logs an error and is not registered.
        if (instance != null)
        {
            Debug.LogError("More than 1 shoot_reload in scene!");
            return;
        }
        instance = this;
    }

    void Start()
    {
        bulletsInMag = bulletsPerMag;
        anim = GetComponent<Animator>();
        shooting = false;
        reloading = false;
        initialReloadTimeDelay = reloadTimeDelay;

        InvokeRepeating("UpdateAmmoText", 0f, .2f);
    }

    void Update()
    {
        if (Input.GetButtonDown("Fire1") && bulletsInMag != 0)
        {
            Shoot();
        }

        if (Input.GetKeyDown(KeyCode.R) && !shooting && !reloading && bulletsInMag != bulletsPerMag)
        {
            anim.CrossFadeInFixedTime("Reload", .1f);
            StartCoroutine(Reload());
        }

        // Fire rate stuff.
        if (fireTimer < fireRate)
        {
            fireTimer += Time.deltaTime;
        }

        // Animation end up to certain point. Cant shoot while certain animations are playing.
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("Shoot") || anim.GetCurrentAnimatorStateInfo(0).IsName("Shoot Empty"))
        {
            shooting = true;
        }

        if (!anim.GetCurrentAnimatorStateInfo(0).IsName("Shoot") && !anim.GetCurrentAnimatorStateInfo(0).IsName("Shoot Empty"))
        {
            shooting = false;
        }
    }

    // Update UI text.
    void UpdateAmmoText()
    {
        // Skipped while the text object is hidden, as it is while the gun is disabled.
        if (ammoText.activeSelf)
        {
            ammoText.GetComponentInChildren<Text>().text = string.Format("Ammo: {0}", bulletsInMag);
        }
    }

    // Reset UI text if gun is disabled.
    void OnDisable()
    {
        if (ammoText != null)
        {
            ammoText.SetActive(false);
        }
    }

    // Reinstate text if gun is active.
    void OnEnable()
    {
        ammoText.SetActive(true);
    }

    void Shoot()
    {
        // Fire rate stuff.
        if (fireTimer < fireRate || anim.GetCurrentAnimatorStateInfo(0).IsName("Draw"))
        {
            return;
        }

        // Shooting animation. Reduce magazine by 1 every fire
        if (!shooting && !reloading && bulletsInMag > 0)
        {
            anim.CrossFadeInFixedTime("Shoot", .1f);
            bulletsInMag -= 1;
            effects.Play();
            RaycastHit hit;


            // Raycast shooting. From shootFrom.
            Vector3 dir = shootFrom.transform.forward;
            // Adds a random local x/y offset of up to spreadRange to the forward direction; a
            // spreadRange of 0.01 tilts the ray by at most about 0.8 degrees.
            dir += shootFrom.transform.TransformDirection(new Vector3(Random.Range(-spreadRange, spreadRange), Random.Range(-spreadRange, spreadRange)));

            if (Physics.Raycast(shootFrom.transform.position, dir, out hit, range))
            {
                Enemy target = hit.transform.GetComponent<Enemy>();

                if (target != null)
                {
                    target.TakeDamage(damage);
                }

                if (hit.rigidbody != null)
                {
                    // The force pushes along the reversed surface normal, into the hit object.
                    hit.rigidbody.AddForce(-hit.normal * hitForce);
                }
            }
            shootObject.GetComponent<AudioSource>().Play();
            Camera.main.GetComponent<mouseLook>().recoil(recoilAmount);
        }

        // Start a reload when firing with no bullets left in mag.
        if (!shooting && !reloading && bulletsInMag == 0)
        {
            // Update calls Shoot only while bullets remain, so this branch runs in the same call
            // that fires the last round. The shooting flag is refreshed only in Update, so it is
            // still false at this point.
            anim.CrossFadeInFixedTime("Shoot Empty", .2f);
            effects.Play();

            // The extra 0.5 s delays only the reload sound. The total reload still takes
            // reloadTime, and Reload restores the inspector value afterwards.
            reloadTimeDelay += .5f;
            StartCoroutine(Reload());
        }
        // This line is reached whenever the rate check passes, even if reloading or the animation
        // blocked the shot, so the timer restarts either way.
        fireTimer = 0f;
    }

    // Reload. Slight delay before/after sound.
    IEnumerator Reload()
    {
        reloading = true;

        // Weapon switching on the GameManager stays blocked for the whole reload.
        GameManager.instance.canSwitch = false;

        yield return new WaitForSeconds(reloadTimeDelay);
        reloadObject.GetComponent<AudioSource>().Play();
        // The two waits add up to reloadTime. With a delay of 1 s, the sound plays at 1 s and the
        // magazine fills at 3.5 s.
        yield return new WaitForSeconds(reloadTime - reloadTimeDelay);

        bulletsInMag = bulletsPerMag;

        reloading = false;

        GameManager.instance.canSwitch = true;

        reloadTimeDelay = initialReloadTimeDelay;
    }
}
