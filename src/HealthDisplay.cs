using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Copies Player.playerLives into the heart images every frame. It expects a Player on the same
/// object.
/// </summary>
public class HealthDisplay : MonoBehaviour
{
    public int lives; // Player's current health
    public Image[] hearts; // Array of heart images in the UI
    public Sprite heart; // Heart sprite

    private Player player; // Reference to player's health script

    void Start()
    {
        // Get the player script on this object
        player = GetComponent<Player>();
    }
    void Update()
    {
        UpdateLives();
        DisplayHearts();
    }
    void UpdateLives()
    {
        // Update health from the player script
        lives = player.playerLives;
    }
    void DisplayHearts()
    {
        for (int i = 0; i < hearts.Length; i++)
        {
            // Heart i is shown while i < lives. For example, 2 lives with 3 hearts shows hearts 0
            // and 1, and zero or fewer lives hides them all.
            if (i < lives)
            {
                hearts[i].enabled = true; // Show the heart if the player has enough health
            }
            else
            {
                hearts[i].enabled = false; // Hide heart if health is lower
            }
        }
    }
}
