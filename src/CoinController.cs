/*
 * Spins a pooled coin every frame and returns it to the pool once the player is more than
 * GameManager.DistancePool ahead of it on z. GoUp lifts the coin 10 units over half a second, then
 * deactivates it, re-enables its MeshCollider, resets its position and parents it under
 * CoinManager.
 */
using System.Collections;
using UnityEngine;
using WellaZo;

public class CoinController : MonoBehaviour {
	private bool stop;
	private PlayerController playerController;
	void Start(){
		playerController = GameManager.Instance.playerController;
	}

	void OnEnable(){
		StartCoroutine (Rotate());
		StartCoroutine (SelfDestroy ());
	}

	public void GoUp(){
		stop = true;
		StartCoroutine (Up ());
	}

	IEnumerator Rotate(){
		while (true) {
			transform.Rotate (Vector3.up * 4);
			yield return null;
		}
	}

	IEnumerator SelfDestroy(){
		// The short wait lets Start fill playerController before the distance check reads it,
		// since OnEnable starts this coroutine before Start runs.
		yield return new WaitForSeconds (0.01f);
		while (true) {
			if((playerController.transform.position.z - transform.position.z)>GameManager.DistancePool){
				ObjectPool.Instance.PoolObject(gameObject);
			}
			yield return null;
		}
	}

	/// <summary>
	/// Each pass rises 0.5 units over half of bounceTime and falls back over the other half, and
	/// setting stop ends it at the next frame.
	/// </summary>
	IEnumerator Bounce(){
		while (true) {

		float bounceTime = 1f; // This is the amount of time, in seconds, it takes to bounce up and down

		float startY = transform.position.y;
		float endY = startY + 0.5f;

		// This will go up first
		float timer = 0f;
		while (timer < bounceTime/2f)
		{
			if (stop) {
				yield break;
			}
			timer = timer + Time.deltaTime;
			float fraction = timer / (bounceTime/2f);
			float newY = Mathf.Lerp(startY, endY, fraction);

			Vector3 newPos = transform.position;
			newPos.y = newY;
			transform.position = newPos;

			yield return null;
		}


		// And now this will go down...
		float timer2 = 0f;
		while (timer2 < bounceTime/2f)
		{
			if (stop) {
				yield break;
			}
			timer2 = timer2 + Time.deltaTime;
			float fraction = timer2 / (bounceTime/2f);
			float newY = Mathf.Lerp(endY, startY, fraction);

			Vector3 newPos = transform.position;
			newPos.y = newY;
			transform.position = newPos;

			yield return null;
		}
		}
	}

	IEnumerator Up(){
		float time = 1f;

		float startY = transform.position.y;
		float endY = startY + 10;



				float timer = 0f;
				// Only half of time is used, so the lift takes 0.5 seconds; fraction can pass 1 on
				// the last frame, but Lerp clamps the result to endY.
				while (timer < time/2f)
				{
					timer = timer + Time.deltaTime;
					float fraction = timer / (time/2f);
					float newY = Mathf.Lerp(startY, endY, fraction);

					Vector3 newPos = transform.position;
					newPos.y = newY;
					transform.position = newPos;

					yield return null;
				}

				gameObject.SetActive (false);
				GetComponent<MeshCollider> ().enabled = true;
				transform.position = Vector3.zero;
				transform.parent = CoinManager.Instance.transform;
		
	}
}
