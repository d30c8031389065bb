/*
 * Mana pickup: on player contact it plays the pickup sound, refills MP to maximum and frees a slot
 * in GameManager.CountPower. It then shows the mana effect 0.3 units above and returns to the
 * pool.
 */
using UnityEngine;
using WellaZo;

public class ManaPowerController : CollectObjectController {
	void OnTriggerEnter (Collider other) {
		if (other.tag.Equals ("Player")) {
			SoundManager.Instance.PlaySound (SoundManager.Instance.pickup, true, 1.0f);

			playerController.CurrentMP = playerController.MaxMP;

			GameManager.Instance.CountPower--;

			GameObject effect = ObjectPool.Instance.GetObjectForType ("ManaEffect");
			effect.transform.position = new Vector3 (transform.position.x, transform.position.y + 0.3f, transform.position.z);

			ObjectPool.Instance.PoolObject (gameObject);
		}
	}
}
