/*
 * Each frame, finds the objects tagged PlayerOne and PlayerTwo and sets the sign of both
 * first-child sprites' x scale. Both face left when player one is to the right of player two, and
 * right otherwise.
 */
using UnityEngine;

public class PlayerSpriteFlip : MonoBehaviour
{
    private Vector2 playerOnePos, playerTwoPos;
    public Transform playerOneSprite, playerTwoSprite;

    private void Start()
    {
        playerOneSprite = GameObject.FindGameObjectWithTag("PlayerOne").transform.GetChild(0);
        playerTwoSprite = GameObject.FindGameObjectWithTag("PlayerTwo").transform.GetChild(0);
    }
    private void Update()
    {
        // A destroyed sprite compares equal to null, so the update stops here before the players
        // are looked up by tag.
        if (playerOneSprite == null || playerTwoSprite == null)
        {
            return;
        }
        
        //get position of the players
        playerOnePos = GameObject.FindGameObjectWithTag("PlayerOne").GetComponent<Transform>().position;
        playerTwoPos = GameObject.FindGameObjectWithTag("PlayerTwo").GetComponent<Transform>().position;
        
        //check position
        if (playerOnePos.x > playerTwoPos.x)
        {
            // Only the x scale is replaced; y and z keep their current values.
            playerOneSprite.localScale = new Vector3(-3.56f, playerOneSprite.localScale.y, playerOneSprite.localScale.z);
            playerTwoSprite.localScale = new Vector3(-3.56f, playerTwoSprite.localScale.y, playerTwoSprite.localScale.z);
        }
        else
        {
            playerOneSprite.localScale = new Vector3(3.56f, playerOneSprite.localScale.y, playerOneSprite.localScale.z);
            playerTwoSprite.localScale = new Vector3(3.56f, playerTwoSprite.localScale.y, playerTwoSprite.localScale.z);
        }
    }
}
