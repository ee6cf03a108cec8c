/*
 * Calls GetHit on any Player it touches, then destroys itself four seconds after any trigger
 * contact.
 */
using UnityEngine;

public class Hazard : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.GetComponent<Player>() != null)
        {
            collision.gameObject.GetComponent<Player>().GetHit();
        }
        
        Destroy(gameObject, 4);
    }
}
