/*
 * Implements a sand-trap tile that pulls the player down on contact, unless the player is immortal
 * or already being pulled. It also returns itself to the pool once the player is DistancePool
 * units past it, decrementing the ground count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SandyPitController : MonoBehaviour
{
    //Bien custom
    private PlayerController playerController;
    [SerializeField]
    private float timeKill = 1.5f;

    private void Start()
    {
        playerController = GameManager.Instance.playerController;
    }

    private void OnEnable()
    {
        StartCoroutine(Pool());
    }
            
    IEnumerator Pool()
    {
        // The short wait lets Start set playerController before the first check on first
        // activation.
        yield return new WaitForSeconds(0.02f);
        while (true)
        {
            // Checked every 0.1 s; the tile is behind the player once its z plus DistancePool is
            // less than the player's z.
            if ((transform.position.z + GameManager.DistancePool) < playerController.transform.position.z)
            {
                GameManager.Instance.CountGround--;
                ObjectPool.Instance.PoolObject(gameObject);
            }                                          
            yield return new WaitForSeconds(0.1f);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Player"))
        {
            if (!playerController.IsImmortal && !playerController.IsPull)
            {
                // timeKill is handed to the player as the pull-down duration.
                playerController.DoPullDown(timeKill);
            }
        }      
    }
}
