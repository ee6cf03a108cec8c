using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Repeatedly drops a random hazard at a random x between the players, after showing a warning near
/// the top of the screen.
/// </summary>
public class StageHazards : MonoBehaviour
{
    private Vector2 playerOnePos, playerTwoPos;
    private float minRange, maxRange;
    
    public Camera cam;
    public GameObject[] hazards;
    public GameObject warning;
    
    [Header("Hazard Settings")]
    public float minCooldown;
    public float maxCooldown;
    public float spawnHeight;
    public float warningDisplayTime = 2f;
    
    private Vector2 spawnPos;
    private int hazardTypeIndex;

    private void Start()
    {
        cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        StartCoroutine(SpawnHazardCoroutine());
    }
    
    private IEnumerator SpawnHazardCoroutine()
    {
        //Pick a random cooldown value
        float cooldown = Random.Range(minCooldown, maxCooldown);
        
        yield return new WaitForSeconds(cooldown);
        
        SpawnHazard();

        // A new cycle starts right after the spawn, so its warning may still be showing. The chain
        // stops when this component is destroyed.
        StartCoroutine(SpawnHazardCoroutine());
    }

    private void UpdatePlayerPos()
    {
        playerOnePos = GameObject.FindGameObjectWithTag("PlayerOne").GetComponent<Transform>().position;
        playerTwoPos = GameObject.FindGameObjectWithTag("PlayerTwo").GetComponent<Transform>().position;
    }

    private void SpawnHazard()
    {
        UpdatePlayerPos();
        
        // Integer Random.Range excludes the upper bound, so every index is valid. hazards needs at
        // least one entry.
        hazardTypeIndex = Random.Range(0, hazards.Length);
        
        //Spawn at a random point between the players, at the spawn height
        spawnPos = new Vector2(ChooseDropLocation(), spawnHeight);
        
        StartCoroutine(DisplayWarning());
    }

    private IEnumerator DisplayWarning()
    {
        // Kept here, since a later cycle may overwrite the fields before this hazard drops
        Vector2 dropPos = spawnPos;
        int dropIndex = hazardTypeIndex;

        // Viewport (0.5, 0.9) is centred and 90% up the screen. Only its y is used, so the warning
        // sits above the drop x.
        Vector3 camCenter = cam.ViewportToWorldPoint(new Vector3(0.5f, 0.9f, 0));
        
        Vector3 warningPosition = new Vector3(dropPos.x, camCenter.y, 0);
        GameObject warningInstance = Instantiate(warning, warningPosition, warning.transform.rotation);

        yield return new WaitForSeconds(warningDisplayTime);
        
        Destroy(warningInstance);
        Instantiate(hazards[dropIndex], dropPos, hazards[dropIndex].transform.rotation);
    }

    private float ChooseDropLocation()
    {
        if (playerOnePos.x < playerTwoPos.x)
        {
            minRange = playerOnePos.x;
            maxRange = playerTwoPos.x;
        }
        else
        {
            minRange = playerTwoPos.x;
            maxRange = playerOnePos.x;
        }

        // When both players share an x, that x is returned.
        return Random.Range(minRange, maxRange);
    }
}
