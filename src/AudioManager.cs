using UnityEngine;

public enum AudioCategory
{
    EXPLOSIONS,
    BLASTS
}

/// <summary>
/// Singleton that plays a random clip of a sound category at a point in the world.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    public AudioClip[] explosions;
    public AudioClip[] blasts;

    private void Awake()
    {
        if (instance != null)
        {
            Debug.LogError("More than 1 AudioManager in scene!");
            return;
        }
        instance = this;
    }

    public void playCategoryAtPos(AudioCategory category, Vector3 position)
    {
        AudioClip[] clips = category == AudioCategory.EXPLOSIONS ? explosions : blasts;
        AudioSource.PlayClipAtPoint(clips[Random.Range(0, clips.Length)], position);
    }
}
