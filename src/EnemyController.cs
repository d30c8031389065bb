/*
 * Runs a pooled enemy that faces the player and later plays its own death. OnEnable clears IsDie,
 * restores the collider and health, and starts two coroutines that loop until IsDie becomes true.
 * Another component sets IsDie, as FiredObjectController does on a lethal hit. DieAction then
 * lowers GameManager's enemy count, removes the enemy from its list, tips it over and hands it
 * back to ObjectPool. If the player gets more than DistancePool ahead in z first, the enemy is
 * pooled without the fall.
 */
using System.Collections;
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    #region Data
    protected PlayerController playerController;
    protected Collider colliderBody;

    public TypeEnemy typeEnemy = TypeEnemy.Melee;

    [Header("Config")]
    public int HealthPoint = 1;
    // The inspector's HealthPoint, kept in Start so a pooled enemy comes back whole.
    protected int fullHealthPoint;
    [SerializeField] private int _hpRegen = 20;
    public int HPRegen
    {
        get
        {
            return _hpRegen;
        }
        private set
        {
            _hpRegen = value;
        }
    }
    [SerializeField] protected int _xp = 1;
    public int XP
    {
        get
        {
            return _xp;
        }
        private set
        {
            _xp = value;
        }
    }

    public bool IsDie { get; set; }
    #endregion

    #region Init
    private void Start()
    {
        playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        colliderBody = GetComponent<Collider>();
        fullHealthPoint = HealthPoint;
    }

    private void OnEnable()
    {
        IsDie = false;
        // On the first activation OnEnable runs before Start, so colliderBody is still null and
        // health is left as set in the inspector. On later re-enables from the pool, the saved
        // full value is restored.
        if (colliderBody != null)
        {
            colliderBody.enabled = true;
            HealthPoint = fullHealthPoint;
        }
        StartCoroutine(LookPlayer());
        StartCoroutine(DieAction());
    }
    #endregion

    protected IEnumerator DieAction()
    {
        // Both coroutines begin with a short wait. This gives Start time to assign
        // playerController before the loops read it, because StartCoroutine runs up to the first
        // yield at once.
        yield return new WaitForSeconds(.05f);
        while (!IsDie)
        {
            //self destroy outside the screen
            if (playerController.transform.position.z - transform.position.z > GameManager.DistancePool)
            {
                Debug.Log("pool");
                GameManager.Instance.CountEnemy--;
                GameManager.Instance.EnemyList.Remove(this.gameObject);
                ObjectPool.Instance.PoolObject(this.gameObject);
            }
            yield return null;
        }

        // The count and list are updated as soon as death is seen, before the half-second fall.
        GameManager.Instance.CountEnemy--;
        GameManager.Instance.EnemyList.Remove(this.gameObject);
        //Die
        colliderBody.enabled = false;
        Vector3 look = playerController.transform.position;
        look.y = transform.position.y;
        transform.LookAt(look);
        // The fall lasts about 0.5 s. At 125 degrees per second about a horizontal axis it tips
        // roughly 62 degrees. At 9 units per second it slides about 4.5 units away from the player
        // along its final facing.
        float t = .5f;

        Vector3 dir = transform.forward;
        Vector3 axis = transform.right;
        axis.y = 0;
        while (t > 0)
        {
            transform.Rotate(axis, 125 * Time.deltaTime);
            transform.position -= dir * 9f * Time.deltaTime;
            t -= Time.deltaTime;
            yield return null;
        }
        //HIDE body enemy
        ObjectPool.Instance.PoolObject(this.gameObject);
    }

    protected IEnumerator LookPlayer()
    {
        yield return new WaitForSeconds(.1f);
        while (!IsDie)
        {
            // Turns only while less than 9 units ahead of the player, including once passed.
            if (transform.position.z - playerController.transform.position.z < 9)
            {
                Vector3 t = playerController.transform.position;
                t.y = transform.position.y;
                transform.LookAt(t);
            }
            yield return null;
        }
    }
}
