/*
 * Destroys the whole object of any collider that enters this trigger.
 */
using UnityEngine;

public class TheVoid : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        Destroy(other.gameObject);
    }
}
