using UnityEngine;

/// <summary>
/// Turns the base around the barrel's heading every frame.
/// </summary>
public class TurretBaseScript : MonoBehaviour
{
    public Transform turretBarrel;

    void Update()
    {
        // Only the barrel's yaw is copied; the base keeps its own pitch and roll.
        transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, turretBarrel.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
    }
}
