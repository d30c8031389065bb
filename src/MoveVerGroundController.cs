/*
 * Ground hazard whose object slides vertically. It starts at the base or at maxHeight at random,
 * waits timeWait, moves for timeMove, snaps to the opposite end and reverses, repeating. A second
 * coroutine polls every 0.1 s and pools the object once it is DistancePool units behind the
 * player, lowering GameManager.CountGround.
 */
using UnityEngine;
using System.Collections;
using WellaZo;
using System.Collections.Generic;

public class MoveVerGroundController : MonoBehaviour {
	[SerializeField] private GameObject HazardObject;

	private PlayerController playerController;

	private int dir;

	[Header ("Config")]
	[SerializeField] private float maxHeight = 1.5f;

	[SerializeField] private float timeWait = 2f;

	[SerializeField] private float timeMove = 0.5f;

	void OnEnable () {
		List<int> directionList = new List<int>{ -1, 1 };
		dir = directionList [Random.Range (0, 2)];
		if (HazardObject != null) {
			if (dir > 0) {
				HazardObject.transform.position = new Vector3 (transform.position.x, transform.position.y, transform.position.z);
			} else {
				HazardObject.transform.position = new Vector3 (transform.position.x, transform.position.y + maxHeight, transform.position.z);
			}
		}

		StartCoroutine (Pool ());
		StartCoroutine (MoveHazardObject ());
	}

	void Start () {
		playerController = GameManager.Instance.playerController;
	}

	IEnumerator Pool () {
		yield return new WaitForSeconds (0.01f);
		while (true) {
			if (transform.position.z + GameManager.DistancePool < playerController.transform.position.z) {
				GameManager.Instance.CountGround--;
				ObjectPool.Instance.PoolObject (gameObject);
			}
			yield return new WaitForSeconds (0.1f);
		}
	}

	IEnumerator MoveHazardObject () {
		// Speed covers maxHeight in timeMove: with the defaults, 1.5 / 0.5 = 3 units per second.
		float speed = maxHeight / (timeMove);

		while (true) {
			float t1 = timeWait;
			while (t1 > 0) {
				t1 -= Time.deltaTime;
				yield return null;
			}

			float t2 = timeMove;
			while (t2 > 0) {
				t2 -= Time.deltaTime;
				HazardObject.transform.Translate (Vector3.up * speed * dir * Time.deltaTime);
				yield return null;
			}

			// Snapping to the end removes drift left by frame-time steps; the low end sits 0.1
			// below the base, while the starting position on enable is the base itself.
			if (dir < 0) {
				HazardObject.transform.position = new Vector3 (transform.position.x, transform.position.y - 0.1f, transform.position.z);
			} else {
				HazardObject.transform.position = new Vector3 (transform.position.x, transform.position.y + maxHeight, transform.position.z);
			}
			dir = -dir;
		}
	}
}
