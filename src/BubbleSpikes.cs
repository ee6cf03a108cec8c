/*
 * When Execute is called, spawns a copy of spikesPrefab at this object's position and rotation,
 * keeps it attached here, and destroys it once the given number of seconds has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BubbleSpikes : MonoBehaviour
{
    private Player player;
    private float duration;
    public GameObject spikesPrefab;
    public void Execute(Player playerClass, float seconds)
    {
        player = playerClass;
        duration = seconds;
        StartCoroutine(Activate());
    }

    private IEnumerator Activate()
    {
        GameObject spikes = Instantiate(spikesPrefab, gameObject.transform.position, transform.rotation);
        // Parenting with world position kept makes the spikes follow the player while they last.
        spikes.transform.SetParent(transform, true);
        
        yield return new WaitForSeconds(duration);
        
        Destroy(spikes);
    }
}
