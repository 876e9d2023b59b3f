using UnityEngine;

/// <summary>
/// Turns the player's body with mouse X and pitches the camera with mouse Y, held within ±90°.
/// </summary>
public class mouseLook : MonoBehaviour
{
    // Degrees per unit of mouse movement per second, so 60 turns one degree a unit at 60 fps.
    public float mouseSensitivity = 60f;
    public Transform playerBody;

    private float xRotation = 0f;

    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    void Update()
    {
        float mouseX = Input.GetAxis("Mouse X") * mouseSensitivity * Time.deltaTime;
        float mouseY = Input.GetAxis("Mouse Y") * mouseSensitivity * Time.deltaTime;

        xRotation = Mathf.Clamp(xRotation - mouseY, -90f, 90f);

        playerBody.rotation = playerBody.rotation * Quaternion.Euler(0f, mouseX, 0f);
        transform.rotation = playerBody.rotation * Quaternion.Euler(xRotation, 0f, 0f);
    }

    // Pitches the camera up; the next frame applies it.
    public void recoil(float amount)
    {
        xRotation -= amount;
    }
}
