/*
 * Returns its object to the pool timeDestroy seconds after each activation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SelfDestroy : MonoBehaviour
{
    public float timeDestroy = 0.5f;

    private void OnEnable()
    {
        StartCoroutine(Die());
    }

    IEnumerator Die()
    {
        yield return new WaitForSeconds(timeDestroy);
        ObjectPool.Instance.PoolObject(gameObject);
    }

}
