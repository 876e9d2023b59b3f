/*
 * Plays a death effect by ramping up the Bloom intensity in a post-processing volume's profile.
 * Die starts it, and the K key also calls Die.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class PlayerDeath : MonoBehaviour
{
    public GameObject postProcessingVolumeObject;
    private PostProcessVolume volume;
    public static PlayerDeath instance;

    void Start()
    {
        volume = postProcessingVolumeObject.GetComponent<PostProcessVolume>();
        // Only the first copy to start becomes instance, but every copy still fetches its volume.
        if (instance != null)
            return;
        instance = this;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.K))
        {
            Die();
        }
    }

    public void Die()
    {
        if (volume != null && volume.profile.TryGetSettings<Bloom>(out Bloom bloom))
        {
            StartCoroutine(crankBloom(bloom));
        }
    }

    IEnumerator crankBloom(Bloom bloom)
    {
        // 400 steps of 0.8 add 320 to the intensity, spread over at least 8 seconds of scaled time
        // (400 × 0.02 s).
        for (int i = 0; i < 400; i++)
        {
            bloom.intensity.value += 0.8f;
            yield return new WaitForSeconds(0.02f);
        }
    }
}
