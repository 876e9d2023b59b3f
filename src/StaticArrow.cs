/*
 * Destroys its object timeAlive seconds after it starts, which is 20 by default.
 */
using UnityEngine;

public class StaticArrow : MonoBehaviour
{
    public int timeAlive = 20;

    void Start()
    {
        Destroy(gameObject, timeAlive);
    }
}
