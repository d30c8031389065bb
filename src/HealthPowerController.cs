/*
 * Health pickup: on player contact it plays the pickup sound, restores HP to maximum and frees a
 * slot in GameManager.CountPower. It then shows the health effect 0.3 units above and returns to
 * the pool.
 */
using UnityEngine;
using WellaZo;

public class HealthPowerController : CollectObjectController {
	#region MonoBehaviour Methods
	void OnTriggerEnter (Collider other) {
		if (other.tag.Equals ("Player")) {
			SoundManager.Instance.PlaySound (SoundManager.Instance.pickup, true, 1.0f);

			playerController.CurrentHP = playerController.MaxHP;

			GameManager.Instance.CountPower--;

			GameObject effect = ObjectPool.Instance.GetObjectForType ("HealthEffect");
			effect.transform.position = new Vector3 (transform.position.x, transform.position.y + 0.3f, transform.position.z);

			ObjectPool.Instance.PoolObject (gameObject);
		}
	}
	#endregion
}
