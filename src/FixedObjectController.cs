/*
 * Keeps a placed object whose collider and optional body are re-shown on each enable. Every 0.1 s
 * it checks whether the player is more than DistancePool ahead in z. If so and isActive is false,
 * it runs IndividualAction, which by default lowers GameManager's CountPower, and returns to the
 * pool. Subclasses extend LoadFunction, called once from Start, and IndividualAction.
 */
using UnityEngine;
using System.Collections;


public class FixedObjectController : MonoBehaviour
{
    protected PlayerController playerController;

    protected Collider colliderUnit;
    [SerializeField] protected GameObject body;
    protected bool isActive;

    #region Init
    private void Awake()
    {
        colliderUnit = GetComponent<Collider>();
    }

    private void Start()
    {
        playerController = GameManager.Instance.playerController;
        LoadFunction();
    }

    protected virtual void LoadFunction()
    {

    }

    private void OnEnable()
    {
        colliderUnit.enabled = true;

        if (body != null)
        {
            body.SetActive(true);
        }
        StartCoroutine(PoolObject());
    }
    #endregion

    IEnumerator PoolObject()
    {
        yield return new WaitForSeconds(.02f);
        while (true)
        {
            if (transform.position.z + GameManager.DistancePool < playerController.transform.position.z)
            {
                // Nothing here sets isActive, so only subclasses can hold a passed object out of
                // the pool.
                if (!isActive)
                {
                    IndividualAction();
                    ObjectPool.Instance.PoolObject(this.gameObject);
                }
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    protected virtual void IndividualAction()
    {
        GameManager.Instance.CountPower--;
    }
}
