/*
 * Aims and fires projectiles for one player. Player one aims at the mouse and fires while the left
 * button is held; player two aims with a stick action and fires through the shoot action's
 * performed callback. Both paths call Shoot, which uses the parent Player's fireRate as the
 * minimum number of seconds between shots, and both are skipped while PauseMenu.isPaused is set.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class Shooting : MonoBehaviour
{
    
    [Header("Player Settings")]
    public bool isPlayerTwo = false;

    [Header("Shooting Controls")]
    public InputAction gamepadAimAction;
    public InputAction gamepadShootAction;
    
    [Header("Shooting Settings")]
    public GameObject projectile;
    
    public float aimSpeed = 10;
    
    private Camera cam;
    
    private float lastShotTime = 0f; 
    private float fireRate;

    private GameObject player;
    private AudioSource shootingSound;
    private void OnEnable()
    {
        // Only player two's actions are enabled, because player one never reads them.
        if (isPlayerTwo)
        {
            gamepadAimAction.Enable();
            gamepadShootAction.Enable();
        }
    }
    private void OnDisable()
    {
        gamepadAimAction.Disable();
        gamepadShootAction.Disable();
    }
    private void Start()
    {
        player = transform.parent.gameObject;
        shootingSound = GetComponent<AudioSource>();
        // fireRate is read once here, so later changes on the Player are not picked up.
        fireRate = GetComponentInParent<Player>().fireRate;
        
        cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        
        // The callback checks the pause flag itself, because input events still arrive when time
        // is frozen.
        gamepadShootAction.performed += ctx =>
        {
            if (!PauseMenu.isPaused && isPlayerTwo)
            {
                Shoot();
            }
        };
            
    }
    private void Update()
    {
        if (PauseMenu.isPaused)
        { 
            return;
        }
        
        //Keyboard
        if (!isPlayerTwo)
        {
            //Shoot
            if (Input.GetMouseButton(0))
            {
                Shoot();
            }
            
            //Aiming
            Vector3 difference = cam.ScreenToWorldPoint(Input.mousePosition) - transform.position;
            float zRotation = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.Euler(0f, 0f, zRotation);
        }
        //Gamepad
        else
        {
            //Shoot
            //Done in Start
            
            //Aiming
            Vector2 aimInput = gamepadAimAction.ReadValue<Vector2>();
            
            // Small stick deflections keep the previous aim instead of snapping to a noisy angle.
            if (aimInput.magnitude > 0.1f)
            {
                float zRotation = Mathf.Atan2(aimInput.y, aimInput.x) * Mathf.Rad2Deg;
                transform.rotation = Quaternion.Euler(0f, 0f, zRotation);
            }
        }
    }

    private void Shoot()
    {
        // Example: with fireRate 2 and the last shot at 10 s, the next shot is allowed only after
        // 12 s.
        if (Time.time > (lastShotTime + fireRate))
        {
            shootingSound.Play();
            
            //Assign the correct tag to the projectile
            projectile.tag = isPlayerTwo ? "PlayerTwoProjectile" : "PlayerOneProjectile";
            
            lastShotTime = Time.time;
            // The tag was set on the prefab before this call, so the clone inherits it.
            Instantiate(projectile, transform.position, transform.rotation);
        }
    }

    private void OnDestroy()
    {
        gamepadAimAction?.Dispose();
        gamepadShootAction?.Dispose();
    }
}
