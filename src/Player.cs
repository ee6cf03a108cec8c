using UnityEngine;

public class Player : MonoBehaviour
{
    [Header("Player Stats")]
    public int playerLives = 3;
    /// <summary>
    /// Shooting reads this as the minimum number of seconds between shots, not as shots per second.
    /// </summary>
    public float fireRate = 2f; // Slow fire rate
    public float projectileSpeed = 1f; 
    public float moveSpeed = 5f;
    public float bounceReductionFactor = 0.8f;
    public float initialBounceForce = 10f;
    public float invincibilityDuration = 3f; // Duration of invincibility
    
    [Header("Invincibility Respawn Settings")]
    public bool isInvincible = false; // Whether the player is currently invincible.
    private float invincibleInitialTime = 0; // Time when invincibility started.
    private GameManager gameManager;

    private void Start()
    {
        gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
    }
    private void Update()
    {
        CheckTimers();
    }
    public void GetHit()
    {
        //Check to see if the player is currently immune to damage
        if (isInvincible)
        {
            return;
        }
        
        playerLives--;
        // Respawning also starts invincibility, so further hits within invincibilityDuration are
        // ignored.
        Respawn();

        // At zero lives the GameManager starts its end-of-round coroutine before this player
        // object is destroyed.
        if (playerLives <= 0)
        {
            gameManager.EndRound();
            Destroy(gameObject);
        }
    }

    private void Respawn()
    {
        // The respawn point is always world position (0, 5, 0).
        transform.position = new Vector3(0, 5, 0);
        
        InvincibilityOn();
    }
    public void InvincibilityOn()
    {
        invincibleInitialTime = Time.time;
        isInvincible = true;
    }

    //Timers that maintain their state across frames (called in Update)
    private void CheckTimers()
    {
        if (isInvincible)
        {
            // Invincibility ends on the first frame past start + duration. With the default of 3,
            // a hit at 10.0 s protects until just after 13.0 s.
            isInvincible = Timer(invincibleInitialTime, invincibilityDuration) ? false : true;
        }
    }
    //A basic timer function
    private bool Timer(float initial, float duration)
    {
        return Time.time > (initial + duration);
    }
    /// <summary>
    /// An unknown name does nothing. A known name needs the matching power-up component on this
    /// same object.
    /// </summary>
    public void ActivatePowerUp(string powerUpName, float duration)
    {
        switch (powerUpName)
        {
            case "BubbleSpikes":
                gameObject.GetComponent<BubbleSpikes>().Execute(this, duration);
                break;
            case "Toaster":
                gameObject.GetComponent<Toaster>().Execute(this, duration);
                break;
        }
    }
}
