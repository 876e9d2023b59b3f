/*
 * A left click marks a turret target and a right click clears it. The choice is stored on the
 * GameManager and copied into the mainTarget of every TurretScript, on each click and again every
 * two seconds.
 */
using UnityEngine;

public class TargetingGun : MonoBehaviour
{
    private GameManager gm;
    public GameObject interactFrom;
    public float targetingRange = 100f;

    void Start()
    {
        gm = FindObjectOfType<GameManager>();

        InvokeRepeating("UpdateTurretTargets", 0f, 2f);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit target;
            // Any collider within range is accepted, because no tag is checked.
            if (Physics.Raycast(interactFrom.transform.position, interactFrom.transform.forward, out target, targetingRange))
            {
                gm.turretTarget = target.collider.gameObject;
                UpdateTurretTargets();
                gm.objectToHighlight = target.collider.gameObject;
            }
        }

        if (Input.GetMouseButtonDown(1))
        {
            gm.turretTarget = null;
            UpdateTurretTargets();
            gm.objectToHighlight = null;
        }
    }

    void UpdateTurretTargets()
    {
        TurretScript[] turretScripts = FindObjectsOfType<TurretScript>();
        foreach (TurretScript s in turretScripts)
        {
            if (gm.turretTarget != null)
            {
                s.mainTarget = gm.turretTarget.transform;
            }
            else
            {
                s.mainTarget = null;
            }
        }
    }
}
