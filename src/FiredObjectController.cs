/*
 * Moves a thrown projectile and resolves its hits on enemies. OnEnable blanks the target tag,
 * clears IsFree, disables the collider and starts three coroutines. MoveCurve waits until the
 * firing code fills LocalTarget and the flight values and sets IsFree. It then flies a spinning
 * arc to a grid cell, spawns a break effect or lingers for a second, and pools itself.
 * ActiveCollider arms the collider partway through the flight. SelfDestroy pools the projectile
 * once the player is more than DistancePool ahead. OnTriggerEnter applies damage only when
 * TargetTag is "Enemy".
 */
using System.Collections;
using UnityEngine;

public class FiredObjectController : MonoBehaviour
{
    #region Data
    public BreakEffect breakEffect;

    public string TargetTag { get; set; }
    public int RotateSpeed { get; set; }
    public int[] LocalTarget { get; set; }
    public float TimeMove { get; set; }
    public float MaxHeight { get; set; }
    public bool IsFree { get; set; }

    protected PlayerController playerController;
    protected Collider colliderUnit;
    private const float PosYEfx = 0.5f;
    #endregion

    #region Init
    private void Awake()
    {
        // LocalTarget holds a column index in [0] and a row index in [1], and MoveCurve turns
        // these into a landing point.
        LocalTarget = new int[2];
        if (GetComponent<Collider>() != null)
        {
            colliderUnit = GetComponent<Collider>();
        }
        else
        {
            print("miss collider");
        }
    }

    private void Start()
    {
        playerController = GameManager.Instance.playerController;
    }

    private void OnEnable()
    {
        TargetTag = string.Empty;
        IsFree = colliderUnit.enabled = false;
        StartCoroutine(MoveCurve());
        StartCoroutine(ActiveCollider());
        StartCoroutine(SelfDestroy());
    }
    #endregion

    IEnumerator MoveCurve()
    {
        yield return new WaitForSeconds(0.05f);
        while (!IsFree)
        {
            //waiting set local target from weapon
            yield return null;
        }

        Vector3 startPos, endPos;
        startPos = transform.position;
        // With SizeSquare s and LocalTarget {1, 3}, the landing point is x = -s + 1·s = 0, y = 0,
        // z = 3s. Columns 0, 1 and 2 land at x = -s, 0 and s.
        endPos = new Vector3(-GameManager.SizeSquare + LocalTarget[0] * GameManager.SizeSquare, 0, LocalTarget[1] * GameManager.SizeSquare);

        float timeStamp = Time.time;
        // MaxHeight scales the upward offset passed to CalculateCurvyMovement. The loop lasts
        // TimeMove seconds from timeStamp.
        Vector3 bending = Vector3.up * MaxHeight;
        transform.LookAt(endPos);
        while (Time.time < timeStamp + TimeMove)
        {

            Vector3 axis = transform.right;
            transform.Rotate(axis, Time.deltaTime * RotateSpeed);
            transform.position = PlayerController.CalculateCurvyMovement(startPos, endPos, bending, TimeMove, Time.time, timeStamp);
            yield return null;
        }

        yield return new WaitForEndOfFrame();
        // The loop stops on the first frame past TimeMove, so the last computed point can fall
        // short of endPos. Snapping puts the projectile exactly on the cell.
        transform.position = endPos;

        if (colliderUnit != null)
        {
            colliderUnit.enabled = false;
        }

        // With no break effect, the projectile rests on its cell for a second before pooling.
        // Otherwise, an effect named after the enum value is taken from the pool, placed here, and
        // the projectile is pooled at once.
        if (breakEffect == BreakEffect.None)
        {
            yield return new WaitForSeconds(1f);
        }
        else
        {
            GameObject t = ObjectPool.Instance.GetObjectForType(breakEffect.ToString());
            t.transform.position = this.transform.position;
        }
        ObjectPool.Instance.PoolObject(this.gameObject);
    }

    IEnumerator ActiveCollider()
    {
        yield return new WaitForEndOfFrame();
        // TimeMove is read only after the first end of frame, so a value set in the spawning frame
        // is used. For example, TimeMove 0.9 arms the collider about 0.3 s into the flight.
        yield return new WaitForSeconds(TimeMove / 3f);
        colliderUnit.enabled = true;
    }

    IEnumerator SelfDestroy()
    {
        yield return new WaitForSeconds(0.1f);
        while ((playerController.transform.position.z - transform.position.z) <= GameManager.DistancePool)
        {
            //self destroy outside the screen
            yield return null;
        }
        ObjectPool.Instance.PoolObject(this.gameObject);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (TargetTag.Equals("Enemy") && other.tag.Equals("Enemy"))
        {
            EnemyController enemy = other.transform.GetComponent<EnemyController>();
            // A hit at 1 HP or less kills; otherwise it only removes one point. An enemy already
            // dying, whose collider goes off only next frame, is killed once.
            if (enemy.IsDie)
            {
                return;
            }
            // A kill resets StepReset and heals the player by HPRegen, capped at MaxHP. For
            // example, 90 + 20 with MaxHP 100 gives 100. It also adds one BonusXP, capped at
            // maxBonusXP.
            if (enemy.HealthPoint <= 1)
            {
                WellaZo.SoundManager.Instance.PlaySound(WellaZo.SoundManager.Instance.kill, true, 1);
                playerController.StepReset = 0;
                playerController.CurrentHP += enemy.HPRegen;
                if (playerController.CurrentHP > playerController.MaxHP)
                {
                    playerController.CurrentHP = playerController.MaxHP;
                }
                playerController.BonusXP++;
                if (playerController.BonusXP > GameManager.Instance.maxBonusXP)
                {
                    playerController.BonusXP = GameManager.Instance.maxBonusXP;
                }

                GameObject t = ObjectPool.Instance.GetObjectForType(BreakEffect.BloodEffect.ToString());
                t.transform.position = new Vector3(other.transform.position.x, other.transform.position.y + PosYEfx, other.transform.position.z);

                // Setting IsDie ends the enemy's loops, and its DieAction then plays the fall and
                // pools it.
                enemy.IsDie = true;
            }
            else
            {
                enemy.HealthPoint--;
            }
        }
    }
}
