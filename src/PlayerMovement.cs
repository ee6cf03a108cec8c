/*
 * Drives a Rigidbody2D ball from keyboard or gamepad input. Update reads the horizontal input, and
 * while the up input is held it lowers gravity and enlarges both collider and sprite; it also adds
 * downward impulses while the down input is held. FixedUpdate turns the stored horizontal input
 * into a clamped horizontal velocity and keeps the vertical velocity. Touching a Wall-tagged
 * collider pushes the ball sideways. OnGUI and OnDrawGizmos show the input state and the last wall
 * normal.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    [Header("Input Settings")]
    [SerializeField] private InputType inputType = InputType.Keyboard;
    /// <summary>
    /// Selects which axis and keys all three input helpers read.
    /// </summary>
    public enum InputType
    {
        Keyboard,
        Gamepad
    }
    
    [Header("Movement Settings")]
    [SerializeField] private float moveSpeed = 5f;
    [SerializeField] private float upwardMovementSpeedMultiplier = 1.5f;
    [SerializeField] private float downwardAcceleration = 0.2f;
    [SerializeField] private float slowFallGravityScale = 0.25f;
    [SerializeField] private float defaultGravityScale = 1f;
    [SerializeField] private float maxVelocity = 25f; 
    private Rigidbody2D rb;
    private CircleCollider2D circleCollider;
    
    [Header("Wall Push Settings")]
    [SerializeField] private float wallPushForce = 10f;
    
    [Header("Size Settings")]
    [SerializeField] private float normalColliderScale = 1f;
    [SerializeField] private float enlargedColliderScale = 1.5f;
    public GameObject ball;
    
    [Header("Debug")]
    [SerializeField] private bool showVelocityDebug = true;
    [SerializeField] private bool showWallNormalDebug = true;
    private float currentHorizontalInput;
    private Vector2 lastWallNormal;

    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        circleCollider = GetComponent<CircleCollider2D>();
        // The inspector value is replaced by the body's own starting gravity scale, so the else
        // branch in Update restores that starting value.
        defaultGravityScale = rb.gravityScale;
    }
    
    private void Update()
    {
        currentHorizontalInput = GetHorizontalInput();

        if (GetUpInput())
        {
            rb.gravityScale = slowFallGravityScale;
            
            // Enlarge collider and increase sprite scale when moving up
            circleCollider.radius = enlargedColliderScale;
            // The sprite scale follows the collider ratio: with the defaults 1.5 / 1, the scale
            // becomes 3.56 × 1.5 = 5.34.
            ball.transform.localScale  = Vector3.one * 3.56f * (enlargedColliderScale / normalColliderScale);
        }
        else
        {
            rb.gravityScale = defaultGravityScale;
            
            // Reset collider and sprite size
            circleCollider.radius = normalColliderScale;
            ball.transform.localScale = Vector3.one * 3.56f;
        }
        
        // Apply weak downward force while the downward input is held
        if (GetDownwardAccelerationInput())
        {
            // An impulse is added on every rendered frame the key is held, so holding it longer
            // keeps adding downward velocity.
            rb.AddForce(Vector2.down * downwardAcceleration, ForceMode2D.Impulse);
        }
    }

    private void FixedUpdate()
    {
        float verticalSpeedMultiplier = GetUpInput() ? upwardMovementSpeedMultiplier : 1f;
        // Example: input 1 × moveSpeed 5 × up multiplier 1.5 gives 7.5, which is under the clamp
        // of 25.
        float targetVelocity = currentHorizontalInput * moveSpeed * verticalSpeedMultiplier;
        
        Vector2 velocity = new Vector2(
            Mathf.Clamp(targetVelocity, -maxVelocity, maxVelocity), 
            rb.linearVelocity.y
        );
        
        // Horizontal velocity is set directly rather than accelerated, so releasing the input
        // stops sideways motion on the next physics step.
        rb.linearVelocity = velocity;
    }

    private float GetHorizontalInput()
    {
        //Keyboard
        if (inputType == InputType.Keyboard)
        {
            // GetAxisRaw has no smoothing, so keys give exactly -1, 0 or 1.
            return Input.GetAxisRaw("Horizontal");
        }
        //Gamepad
        else
        {
            return Input.GetAxisRaw("Horizontal2");
        }
    }

    private bool GetUpInput()
    {
        //Keyboard
        if (inputType == InputType.Keyboard)
        {
            return Input.GetKey(KeyCode.W);
        }
        //Gamepad
        else
        {
            return Input.GetKey(KeyCode.Joystick1Button2);
        }
    }

    private bool GetDownwardAccelerationInput()
    {
        //Keyboard
        if (inputType == InputType.Keyboard)
        {
            return Input.GetKey(KeyCode.Space);
        }
        //Gamepad
        else
        {
            return Input.GetKey(KeyCode.Joystick1Button1);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Wall"))
        {
            // Get wall normal to determine push direction
            lastWallNormal = collision.GetContact(0).normal;
            
            Vector2 pushDirection;
            
            // Only the sign of the normal's x is used: a positive x pushes right, while zero or
            // negative pushes left.
            if (lastWallNormal.x > 0)
            {
                pushDirection = Vector2.right;
            }
            else
            {
                pushDirection = Vector2.left;
            }
            rb.AddForce(pushDirection * wallPushForce, ForceMode2D.Impulse);
        }
    }
    private void OnGUI()
    {
        if (showVelocityDebug)
        {
            GUI.Label(new Rect(10, 10, 200, 20), $"Horizontal Input: {currentHorizontalInput:F2}");
        }

        if (showWallNormalDebug)
        {
            GUI.Label(new Rect(10, 40, 300, 20), $"Wall Normal: {lastWallNormal.x:F2}, {lastWallNormal.y:F2}");
            GUI.Label(new Rect(10, 70, 300, 20), $"Up Key Held: {GetUpInput()}");
        }
    }

    private void OnDrawGizmos()
    {
        if (showWallNormalDebug)
        {
            Gizmos.color = Color.red;
            Vector3 start = transform.position;
            // Draws the contact normal from the ball's centre; the line has zero length until the
            // first wall hit.
            Vector3 end = start + (Vector3)lastWallNormal;
            Gizmos.DrawLine(start, end);
            Gizmos.DrawSphere(end, 0.1f);
        }
    }
}
