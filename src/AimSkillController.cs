/*
 * Spends a full MP bar on a volley of projectiles, one per delay, while shots remain and enemies
 * exist. ActiveSkill is hooked to UIManager.ActiveSkillRight only while the component is enabled,
 * and it starts the AimFire coroutine. Each shot takes a pooled object named after fireObject and
 * turns the player toward the first entry of GameManager's EnemyList. It then hands that entry's
 * grid cell, the arc height and the flight time to the projectile's FiredObjectController. A
 * pooled health effect stays parented to the player for the whole volley.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WellaZo;
using System.Linq;
using EasyMobile;
using UnityEngine.UI;

public class AimSkillController : SkillController {
	[Header("Config")]
	[SerializeField] private FiredObject fireObject;
	[SerializeField] private Vector3 posObject = Vector3.zero;
	[SerializeField] private float timeMoveObject = .3f;
	[SerializeField] private float timeShootDelay = .5f;
	[SerializeField] private float curvature = 2;

	private void OnEnable () {
		UIManager.ActiveSkillRight += ActiveSkill;
	}

	private void OnDisable () {
		UIManager.ActiveSkillRight -= ActiveSkill;
	}

	/// <summary>
	/// Fires only with a full MP bar. CurrentMP is reset as the coroutine starts, and again after a
	/// short delay.
	/// </summary>
	private void ActiveSkill () {
		if (playerController.CurrentMP >= playerController.MaxMP) {
			StartCoroutine(AimFire());
		}
	}

	private IEnumerator AimFire () {
		playerController.CurrentMP = 0;
		yield return new WaitForSeconds(0.05f);

		// SkillValue sets the number of shots. At zero or less, no shot is fired, but the effect
		// is still shown and returned to the pool.
		int stack = SkillValue;
		playerController.CurrentMP = 0;
		GameObject effect = ObjectPool.Instance.GetObjectForType("HealthEffect");
		effect.transform.parent = playerController.transform;
		effect.transform.localPosition = Vector3.zero;

		while (stack > 0 && GameManager.Instance.EnemyList.Count > 0) {			

			yield return new WaitForSeconds(timeShootDelay);

			SoundManager.Instance.PlaySound(SoundManager.Instance.launchObject, true, 1);
			playerController.Ani.SetInteger("animationIndex", 4);
			// The list is checked again because it can empty during the delay, and by then the
			// sound and animation have already played.
			if (GameManager.Instance.EnemyList.Count <= 0) {
				break;
			}
			GameObject firedObject = ObjectPool.Instance.GetObjectForType(fireObject.ToString());
			FiredObjectController firedObjectController = firedObject.GetComponent<FiredObjectController>();			

			EnemyController enemyController = GameManager.Instance.EnemyList[0].GetComponent<EnemyController>();
			Vector3 target = enemyController.transform.position;
			target.y = playerController.transform.position.y;
			playerController.transform.LookAt(target);

			//remove from list when enemy is shooted
			if (enemyController.HealthPoint < 2) {
				GameManager.Instance.EnemyList.Remove(enemyController.gameObject);	
			}			

			firedObject.transform.position = playerController.transform.position + posObject;
			// The grid column comes from x shifted by one square: with SizeSquare 2 and x 3, (2 +
			// 3) / 2 = 2.5 truncates to column 2.
			firedObjectController.LocalTarget[0] = (int)((GameManager.SizeSquare + enemyController.transform.position.x) / GameManager.SizeSquare);
			firedObjectController.LocalTarget[1] = (int)(enemyController.transform.position.z / GameManager.SizeSquare);
			firedObjectController.MaxHeight = curvature;
			firedObjectController.TimeMove = timeMoveObject;
			firedObjectController.IsFree = true;
			firedObjectController.TargetTag = "Enemy";
			stack--;
		}
		ObjectPool.Instance.PoolObject(effect);
	}
}
