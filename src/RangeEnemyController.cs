/*
 * Drives a ranged enemy that lobs pooled projectiles at random grid cells in front of itself while
 * the player is near. Each time it is enabled it resets its death and health state and starts two
 * coroutines: the inherited DieAction and FireHazardObject. Each firing cycle places a warning
 * marker on the chosen cell and waits half of timeFireDelay. It then turns toward the cell, takes
 * a projectile from the pool and waits the other half. The projectile is armed only if the player
 * has not yet passed the enemy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RangeEnemyController : EnemyController
{
    //Bien custom
    [SerializeField]
    private FiredObject fireObject;
    private Animator ani;
    [SerializeField]
    private Vector3 LocalPosHazard = Vector3.zero;
    [SerializeField]
    private float timeFireDelay = 3f;    
    [SerializeField]
    private float timeMoveHazard = 0.6f;   
    [SerializeField]
    private float maxHeight = 2f;
    [SerializeField]
    private int rotateSpeedObject = 200;

    //Xu ly su kien
    private void Awake()
    {
        // Cached here because OnEnable uses it, and Awake runs before the first OnEnable.
        ani = GetComponent<Animator>();
    }

    private void OnEnable()
    {
        IsDie = false;

        // Health is refilled only when a body collider exists, so a pooled enemy comes back at
        // full health.
        if (colliderBody != null)
        {
            colliderBody.enabled = true;
            HealthPoint = fullHealthPoint;
        }       
        ani.SetBool("IsFire", false);

        //Coroutine
        StartCoroutine(DieAction());        
        StartCoroutine(FireHazardObject());
    }
        
    IEnumerator FireHazardObject()
    {
        // The loop ends once IsDie is true, so each enable starts a new firing loop.
        yield return new WaitForSeconds(0.2f);
        while (!IsDie)
        {
            if (GameManager.Instance.GameState == GameState.Playing)
            {
                // Fires only while the enemy is less than 12 units ahead of the player on z.
                if (transform.position.z - playerController.transform.position.z < 12f)
                {
                    var targetList = new List<int[]>();
                    //Tinh toan vi tri cac qua no xung quanh
                    if (transform.position.z - playerController.transform.position.z > 0)
                    {
                        // Candidates are 3 rows behind the enemy's own row times 3 lanes, giving 9
                        // cells. For example, z / SizeSquare = 10.7 truncates to 10, so the rows
                        // are 9, 8 and 7. If the enemy is level with or behind the player the list
                        // stays empty and nothing fires.
                        for (int dz = 1; dz < 4; dz++)
                        {
                            for (int i = 0; i < 3; i++)
                            {
                                int[] temp = new int[2];
                                temp[1] = (int)(transform.position.z / GameManager.SizeSquare) - dz;
                                temp[0] = i;
                                targetList.Add(temp);
                            }
                        }
                    }

                    var targetCurrent = new int[2];
                    if (targetList.Count > 0)
                    {
                        targetCurrent = targetList[Random.Range(0, targetList.Count)];

                        //Target Effect
                        var effect = ObjectPool.Instance.GetObjectForType("AimEffect"); //Tao hieu ung bao truoc
                        var selfDestroy = effect.GetComponent<SelfDestroy>();
                        // Lane i maps to x = -SizeSquare + i * SizeSquare, so lanes 0, 1 and 2 sit
                        // at -S, 0 and +S.
                        selfDestroy.transform.position = new Vector3(-GameManager.SizeSquare + targetCurrent[0] * GameManager.SizeSquare, 0.02f, targetCurrent[1] * GameManager.SizeSquare);
                        // The marker outlives both half-delays plus the flight time; with the
                        // defaults that is 3 + 0.6 = 3.6 s.
                        selfDestroy.timeDestroy = timeMoveHazard + timeFireDelay;
                        
                        yield return new WaitForSeconds(timeFireDelay / 2);


                        //Quay mat vao muc tieu
                        transform.LookAt(new Vector3(-GameManager.SizeSquare + targetCurrent[0] * GameManager.SizeSquare, transform.position.y, GameManager.SizeSquare * targetCurrent[1]));


                        //Tao object
                        var fireGameObject = ObjectPool.Instance.GetObjectForType(fireObject.ToString());
                        // LocalPosHazard offsets the spawn point from the enemy's position.
                        fireGameObject.transform.position = transform.position + LocalPosHazard;
                        ani.SetBool("IsFire", false);

                        yield return new WaitForSeconds(timeFireDelay / 2);

                        //Kiem tra muc tieu
                        if (playerController.transform.position.z <= transform.position.z)
                        {
                            // When the player is already past, the projectile keeps the pool's
                            // state and no fire animation plays.
                            ani.SetBool("IsFire", true);
                            var controller = fireGameObject.GetComponent<FiredObjectController>();

                            controller.IsFree = true;
                            controller.MaxHeight = maxHeight;
                            controller.TimeMove = timeMoveHazard;
                            // The target is passed as grid indices {lane, row}, not as a world
                            // position.
                            controller.LocalTarget = targetCurrent;
                            controller.RotateSpeed = rotateSpeedObject;
                            controller.TargetTag = "Player";
                        }                          
                    }                                                    
                }
            }

            // Waits one frame between checks while nothing fires.
            yield return null;
        }
    }
}
