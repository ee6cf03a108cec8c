/*
 * On contact with a Player, passes its name and duration to ActivatePowerUp and removes itself;
 * other colliders leave it in place.
 */
using UnityEngine;

public class PowerUp : MonoBehaviour
{
    [Header("PowerUp Settings")]
    public float duration;
    public Sprite icon;
    public string powerUpName;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.GetComponent<Player>() != null)
        {
            collision.gameObject.GetComponent<Player>().ActivatePowerUp(powerUpName, duration);
            
            Destroy(gameObject);
        }
    }
}
