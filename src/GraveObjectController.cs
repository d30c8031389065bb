/*
 * Grave hazard on the track. Once active, it checks every 0.1 s and returns to the pool when it
 * lies more than DistancePool (12) units behind the player, lowering GameManager.CountGround. When
 * the player touches it while not immortal, it lowers the count, spawns the collapse effect named
 * by typeCollapse at its spot and hides its body. After 0.3 s it spawns the monster named by
 * monsterName 0.75 units back along z, then pools itself.
 */
using UnityEngine;
using System.Collections;
using WellaZo;

public class GraveObjectController : MonoBehaviour {
	#region Reference Objects
	protected PlayerController playerController;
	[SerializeField] private GameObject body;
	#endregion

	#region Config
	[Header ("Config")]
	[SerializeField] private Monster monsterName;
	[SerializeField] private Collapse typeCollapse;
	#endregion

	#region MonoBehaviour Methods
	void OnEnable () {
		if (body != null) {
			body.SetActive (true);
		}

		Vector3 pos = transform.position;

		// Realigns the body with the root each time it comes out of the pool.
		body.transform.position = pos;

		StartCoroutine (SelfDestroy ());
	}

	void Start () {
		playerController = GameManager.Instance.playerController;
	}

	#region Health and Death
	IEnumerator SelfDestroy () {
		yield return new WaitForSeconds (0.1f);
		while (true) {
			if (transform.position.z + GameManager.DistancePool < playerController.transform.position.z) {
				GameManager.Instance.CountGround--;
				ObjectPool.Instance.PoolObject (gameObject);
				yield break;
			} else {
				yield return new WaitForSeconds (0.1f);
			}
		}
	}

	IEnumerator SummonMonster () {
		body.SetActive (false);

		yield return new WaitForSeconds (0.3f);

		GameObject monster = ObjectPool.Instance.GetObjectForType (monsterName.ToString ());

		Vector3 pos = transform.position;
		pos.z -= 0.75f;
		pos.y = 0.1f;
		monster.transform.position = pos;

		ObjectPool.Instance.PoolObject (gameObject);
	}
	#endregion
	#endregion

	#region MonoBehaviour Methods
	void OnTriggerEnter (Collider other) {
		if (other.tag.Equals ("Player") && !playerController.IsImmortal) {
			GameManager.Instance.CountGround--;

			GameObject go = ObjectPool.Instance.GetObjectForType (typeCollapse.ToString ());
			go.transform.position = transform.position;

			StartCoroutine (SummonMonster ());
		}
	}
	#endregion
}
