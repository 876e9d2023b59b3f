/*
 * Left-clicking a turret selects it, and keys 1 to 6 then change its ammo type and fire type; the
 * current choice is shown in two UI texts. The selection is stored both in the GameManager and in
 * turretScript, and a right click clears it. Arrows, rockets and the two burst modes need flags
 * that the Unlock methods set.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurretTool : MonoBehaviour
{
    public GameObject interactFrom;
    private GameManager gm;
    [HideInInspector]
    public TurretScript turretScript;
    public Text scannerReadInfo;
    public Text headerText;
    public float scanRange = 150f;

    public static TurretTool instance;
    public bool ArrowsUnlocked;
    public bool RocketsUnlocked;
    public bool SemiBurstUnlocked;
    public bool BurstUnlocked;

    public GameObject ArrowX;
    public GameObject RocketX;
    public GameObject SemiBurstX;
    public GameObject BurstX;

    private void Awake()
    {
        // A second copy logs an error and is not registered.
        if (instance != null)
        {
            Debug.LogError("More than 1 TurretTool in scene!");
            return;
        }
        instance = this;
    }

    void Start()
    {
        gm = FindObjectOfType<GameManager>();

        // Nothing is selected yet, so both fields show Unknown.
        UpdateText();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit target;
            if (Physics.Raycast(interactFrom.transform.position, interactFrom.transform.forward, out target, scanRange))
            {
                // Only colliders tagged Turret can be selected. The TurretScript is looked up in
                // the hit object's children, so it may sit lower in the hierarchy.
                if (target.collider.tag == "Turret")
                {
                    gm.selectedTurret = target.collider.gameObject;
                    turretScript = gm.selectedTurret.GetComponentInChildren<TurretScript>();
                    UpdateText();
                    gm.objectToHighlight = target.collider.gameObject;
                }
                else
                {
                    // Hitting anything else shows Unknown but keeps the current turretScript, so
                    // the number keys still change the turret selected earlier.
                    SetTextUnknown();
                }
            }
        }

        if (Input.GetMouseButtonDown(1))
        {
            // A right click clears the selection here but leaves gm.selectedTurret as it was.
            turretScript = null;
            gm.objectToHighlight = null;
            SetTextUnknown();
        }

        if (turretScript != null)
        {
            // Keys 1 and 4 always work; keys 2, 3, 5 and 6 also need their unlock flag.
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                turretScript.ChangeAmmoType(ProjectileType.BULLET);
                UpdateText();
            }

            if (Input.GetKeyDown(KeyCode.Alpha2) && ArrowsUnlocked)
            {
                turretScript.ChangeAmmoType(ProjectileType.ARROW);
                UpdateText();
            }

            if (Input.GetKeyDown(KeyCode.Alpha3) && RocketsUnlocked)
            {
                turretScript.ChangeAmmoType(ProjectileType.ROCKET);
                UpdateText();
            }

            if (Input.GetKeyDown(KeyCode.Alpha4))
            {
                // The fire type is written directly, and the turret reads it the next time Shoot
                // starts a firing coroutine.
                turretScript.turretType = TurretType.SINGLE_SHOT;
                UpdateText();
            }

            if (Input.GetKeyDown(KeyCode.Alpha5) && SemiBurstUnlocked)
            {
                turretScript.turretType = TurretType.SHOT_AND_BURST;
                UpdateText();
            }

            if (Input.GetKeyDown(KeyCode.Alpha6) && BurstUnlocked)
            {
                turretScript.turretType = TurretType.BURST;
                UpdateText();
            }
        }
    }

    //Updates text
    private void UpdateText()
    {
        // Shows the enum names of the selected turret's current ammo and fire types.
        if (turretScript != null)
        {
            scannerReadInfo.text = "Ammo Type: " + turretScript.projectileType + "\nFire Type: " + turretScript.turretType;
        }
        else
        {
            scannerReadInfo.text = "Ammo Type: Unknown" + "\nFire Type: Unknown";
        }

        headerText.text = "Turret Info";
    }

    private void SetTextUnknown()
    {
        scannerReadInfo.text = "Ammo Type: Unknown" + "\nFire Type: Unknown";
        headerText.text = "Turret Info";
    }

    /// <summary>
    /// Each unlock sets its flag and destroys the matching marker object.
    /// </summary>
    public void UnlockArrows()
    {
        ArrowsUnlocked = true;
        Destroy(ArrowX);
    }
    public void UnlockRockets()
    {
        RocketsUnlocked = true;
        Destroy(RocketX);
    }
    public void UnlockSemiBurst()
    {
        SemiBurstUnlocked = true;
        Destroy(SemiBurstX);
    }
    public void UnlockBurst()
    {
        BurstUnlocked = true;
        Destroy(BurstX);
    }
}
