/*
 * Drives a pooled enemy forward for a fixed lifetime after each enable, optionally also running
 * LookPlayer, then releases its enemy count, places a pooled death effect at its position and
 * returns itself to the pool.
 */
using System.Collections;
using UnityEngine;
using WellaZo;

public class ChaseEnemyController : EnemyController {
	[SerializeField] private bool isChase;
	[SerializeField] private float timeLife=1.5f;
	[SerializeField] private float speedChase = 3f;

	[SerializeField] private SpiritDeathEffect deathEffect = SpiritDeathEffect.HellEffect;
	void OnEnable(){
		IsDie=false;
		StartCoroutine(MoveToward());
		if (isChase) {
			StartCoroutine (LookPlayer ());
		}
	}

	IEnumerator MoveToward(){
		yield return new WaitForSeconds (0.1f);
		// With the defaults it travels 3 units per second for 1.5 seconds, about 4.5 units in all.
		float t = timeLife;
		while (t>0) {
			transform.Translate (Vector3.forward * Time.deltaTime * speedChase);
			t -= Time.deltaTime;
			yield return null;
		}
		// This OnEnable hides the base one, so a counted enemy is freed here as DieAction would.
		if (GameManager.Instance.EnemyList.Remove (gameObject)) {
			GameManager.Instance.CountEnemy--;
		}
		GameObject effect = ObjectPool.Instance.GetObjectForType (deathEffect.ToString ());
		effect.transform.position = transform.position;
		ObjectPool.Instance.PoolObject(gameObject);
	}

}
