using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Singleton that holds the state the other scripts share, spawns explosions and changes scenes.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    public bool isPaused;
    // Weapon switching is allowed unless a gun is reloading.
    public bool canSwitch = true;

    public GameObject turretTarget;
    public GameObject objectToHighlight;
    public GameObject selectedTurret;

    public GameObject explosionParticle;

    private void Awake()
    {
        if (instance != null)
        {
            Debug.LogError("More than 1 GameManager in scene!");
            return;
        }
        instance = this;
    }

    public void SpawnExplosionParticle(Vector3 position)
    {
        GameObject explosion = Instantiate(explosionParticle, position, Quaternion.identity);
        explosion.GetComponent<ParticleSystem>().Play();
        Destroy(explosion, 2f);
    }

    public void ReloadScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void GoToMainMenu()
    {
        SceneManager.LoadScene(0);
    }

    public void QuitApplication()
    {
        Application.Quit();
    }
}
