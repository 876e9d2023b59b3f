using UnityEngine;

/// <summary>
/// Singleton that pauses and resumes the music track that is playing.
/// </summary>
public class MusicController : MonoBehaviour
{
    public static MusicController instance;

    public AudioSource currentTrack;

    private void Awake()
    {
        if (instance != null)
        {
            Debug.LogError("More than 1 MusicController in scene!");
            return;
        }
        instance = this;
    }

    public void PauseCurrentTrack()
    {
        currentTrack.Pause();
    }

    public void UnpauseCurrentTrack()
    {
        currentTrack.UnPause();
    }
}
