using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// Holds the current GameState and broadcasts every change to the subscribers of OnGameStateChange.
/// </summary>
public class GameManager : MonoBehaviour
{
    [Header("Round End Settings")]
    public int celebrationTime = 5;
    
    public static GameManager instance; //Singleton pattern implementation
    public GameState state; //Stores the game state
    //A delegate is a type that represents a reference to a method with a particular parameter list and return type. When you instantiate a delegate, you can associate its instance with any method that has a compatible signature and return type
    public static event Action<GameState> OnGameStateChange; //Stores all objects subscribed to the event

    private void Awake()
    {
        //The most recently created GameManager becomes the instance
        instance = this;
    }

    private void Start()
    {
        
    }

    private void Update()
    {
        
    }

    //Updates the states of the game based on an enum
    public void UpdateGameState(GameState newState)
    {
        // The state is stored before subscribers are notified, so a handler that reads
        // instance.state already sees the new value.
        state = newState;

        switch (newState)
        {
            case GameState.GameStart:
                break;
            case GameState.RoundStart:
                break;
            case GameState.PlayerOneWin:
                break;
            case GameState.PlayerTwoWin:
                break;
        }

        //Notifies the subscribed objects. The ? means that nothing is invoked when there are no subscribers
        OnGameStateChange?.Invoke(newState);
    }

    public void HandleStateChange()
    {
        
    }

    public void StartGame() //Started on Main menu
    {
        SceneManager.LoadScene("MainGame");
        UpdateGameState(GameState.RoundStart);
    }
    public void EndRound() //Started on the player
    {
        StartCoroutine(DisplayWinner());
    }
    private IEnumerator DisplayWinner() //Started on the GameManager
    {
        // Destroying each StageHazards component also stops the coroutines it started, so no new
        // hazards are scheduled during the celebration.
        foreach (StageHazards sh in gameObject.GetComponents<StageHazards>())
        {
            Destroy(sh);
        }
        
        // WaitForSeconds uses scaled time, so while Time.timeScale is 0 this wait does not
        // advance.
        yield return new WaitForSeconds(celebrationTime);
        GoToMenu();
    }
    public void GoToMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }
    public void QuitGame()
    {
        Application.Quit();
    }
}
