/*
 * When Execute is called, finds the opponent by tag and freezes it for the given number of
 * seconds. It zeroes the opponent's velocity, makes its body kinematic and disables its
 * PlayerMovement, then restores a dynamic body, re-enables movement and adds a downward force.
 */
using System.Collections;
using UnityEngine;

public class Toaster : MonoBehaviour
{
    public float dropForce = 100f;

    private Player player;
    private float duration;
    private GameObject targetPlayer;
    private Rigidbody2D targetPlayerRB;

    public void Execute(Player playerClass, float seconds)
    {
        player = playerClass;
        duration = seconds;
        StartCoroutine(Activate());
    }

    //Stun the opposing player for the duration of the power-up
    private IEnumerator Activate()
    {
        // A caller with any tag other than PlayerOne targets PlayerOne.
        targetPlayer = player.tag == "PlayerOne" ? GameObject.FindGameObjectWithTag("PlayerTwo") : GameObject.FindGameObjectWithTag("PlayerOne");
        targetPlayerRB = targetPlayer.GetComponent<Rigidbody2D>();
        
        Stun();
        
        yield return new WaitForSeconds(duration);
        
        Recover();
    }

    //Freeze the player and disable their controls
    private void Stun()
    {
        targetPlayerRB.linearVelocity = Vector3.zero;
        // A kinematic body ignores gravity and forces, so the target hangs in place.
        targetPlayerRB.bodyType = RigidbodyType2D.Kinematic;
        
        targetPlayer.GetComponent<PlayerMovement>().enabled = false;
    }

    private void Recover()
    {
        targetPlayerRB.bodyType = RigidbodyType2D.Dynamic;
        targetPlayer.GetComponent<PlayerMovement>().enabled = true;
        
        // ForceMode2D.Force acts for one physics step here, so dropForce gives only a brief push.
        targetPlayerRB.AddForce(dropForce * Vector2.down, ForceMode2D.Force);
    }
}
