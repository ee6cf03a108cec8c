/*
 * Launches itself along its local right axis with a single force and turns to face its velocity
 * each frame. It damages any Player whose tag is listed as valid, is destroyed on a valid hit, and
 * expires after three seconds.
 */
using System.Linq;
using UnityEngine;

public class Projectile : MonoBehaviour
{
    public float projectileSpeed = 100f;
    private Rigidbody2D rb;
    public string[] validCollisionTags;
    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        rb.AddForce(transform.right * projectileSpeed);
        
        Destroy(gameObject, 3f);
    }
    private void Update()
    {
        ProjectileRotation();
    }
    private void ProjectileRotation()
    {
        float angle = Mathf.Atan2(rb.linearVelocityY, rb.linearVelocityX) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.Euler(0, 0, angle);
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (validCollisionTags.Contains(collision.gameObject.tag))
        {
            // The first nine characters of the projectile's tag name its owner, so
            // "PlayerTwoProjectile" gives "PlayerTwo" and the shooter passes through its own shot.
            if (collision.gameObject.tag == (gameObject.tag.Substring(0,9)))
            {
                return;
            }

            if (collision.gameObject.GetComponent<Player>() != null)
            {
                collision.gameObject.GetComponent<Player>().GetHit();
            }
            
            Destroy(gameObject);
        }
    }
}
