/*
 * Moves a first-person CharacterController from axis input, with jumping, sprinting, a box-shaped
 * ground check and gravity applied five times over. Escape is passed on to the pause menu, and the
 * scene reloads when the player drops below y = -25.
 */
using UnityEngine;

public class playerMovementScript : MonoBehaviour
{
    public CharacterController controller;

    private float walkSpeed;
    private float runSpeed;

    public float speed = 12f;
    public float gravity = -9.81f;
    public float jumpHeight = 3f;

    public bool isGrounded = true;
    public float groundCheckSize = 0.3f;

    [HideInInspector]
    public Vector3 velocity;

    [HideInInspector]
    public float xValue;
    [HideInInspector]
    public float zValue;

    private GameManager gm;

    public GameObject groundCheckObject;

    int layerMask;

    void Start()
    {
        gm = FindObjectOfType<GameManager>();
        walkSpeed = speed;
        runSpeed = speed * 2;
        // This mask holds every layer except Player, so the ground check ignores the player's own
        // colliders.
        layerMask = ~LayerMask.GetMask("Player");
    }

    void Update()
    {
        isGrounded = Physics.CheckBox(groundCheckObject.transform.position, new Vector3(groundCheckSize, 0.1f, groundCheckSize), Quaternion.identity, layerMask);

        if (isGrounded && velocity.y < 0)
        {
            // A small downward value keeps the controller pressed against the ground instead of
            // letting the fall speed build up.
            velocity.y = -2f;
        }

        float x = Input.GetAxis("Horizontal");
        float z = Input.GetAxis("Vertical");

        xValue = x;
        zValue = z;

        Vector3 move = transform.right * x + transform.forward * z;

        controller.Move(move * speed * Time.deltaTime);

        if (Input.GetKeyDown(KeyCode.Space) && isGrounded)
        {
            // Gravity is scaled by 5 here and below, so the peak height still equals jumpHeight.
            // With 3 and -9.81, v = √294.3 ≈ 17.2, and v²/(2 × 49.05) = 3.
            velocity.y = Mathf.Sqrt(jumpHeight * -2f * gravity * 5f);
        }

        velocity.y += gravity * Time.deltaTime * 5;

        controller.Move(velocity * Time.deltaTime);

        // Sprinting starts only on the frame Shift is pressed, and not while S is held. Releasing
        // Shift always returns to walkSpeed.
        if (Input.GetKeyDown(KeyCode.LeftShift) && !Input.GetKey(KeyCode.S))
        {
            speed = runSpeed;
        }
        else if (Input.GetKeyUp(KeyCode.LeftShift))
        {
            speed = walkSpeed;
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            PauseMenu.instance.OnPressEscape();
        }

        if (transform.position.y < -25f)
        {
            gm.ReloadScene();
        }
    }
}
