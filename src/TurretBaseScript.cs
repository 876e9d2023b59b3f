using UnityEngine;

/// <summary>
/// Turns the base around the barrel's heading every frame.
/// </summary>
public class TurretBaseScript : MonoBehaviour
{
    public Transform turretBarrel;

    void Update()
    {
        // This copies a single raw quaternion component, not an angle, so the result is not
        // normalized.
        transform.rotation = new Quaternion(transform.rotation.x, turretBarrel.rotation.y, transform.rotation.z, transform.rotation.w);
    }
}
