/*
 * Spends a full MP bar on a forward dash of SkillValue grid squares, with the player immortal
 * throughout. The Dash coroutine clears queued jumps and waits for any jump or push in progress to
 * end, then moves the player along z toward a target. After that it keeps stepping one square at a
 * time while a downward raycast lands on a hazard, poison or summon tag. When it stops, the grid
 * position is rebuilt from the world position, and rotation, animation, trail widths and
 * immortality are restored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WellaZo;
using UnityEngine.UI;

public class DashController : SkillController {
	[Header("Config")]
	[SerializeField] private float speedDash = 40;
	private float speedRotate;

	private void OnEnable () {
		UIManager.ActiveSkillRight += ActiveSkill;
	}

	private void OnDisable () {
		UIManager.ActiveSkillRight -= ActiveSkill;
	}

	private void ActiveSkill () {
		if (playerController.CurrentMP >= playerController.MaxMP) {
			StartCoroutine(Dash());
		}
	}

	private IEnumerator Dash () {
		playerController.CurrentMP = 0;
		//delay in 0.05f
		yield return new WaitForSeconds(.05f);
		bool finish = false;
		playerController.IsImmortal = true;
		playerController.CurrentMP = 0;

		// Both queues are emptied so no buffered move is waiting when the dash starts.
		playerController.JumpBackList.Clear();
		playerController.JumpList.Clear();
		//waiting for player do next action
		while (playerController.IsJump || playerController.IsBack || playerController.IsPushBack) {
			yield return null;
		}

		SoundManager.Instance.PlaySound(SoundManager.Instance.ultimate, true, 1);
		playerController.Ani.SetInteger("animationIndex", 4);

		float startWidth = playerController.TrailRender.startWidth;
		float endWidth = playerController.TrailRender.endWidth;

		//convert dash Index to real dash length
		int stack = SkillValue;
		playerController.CurrentMP = 0;

		//create end point for dash
		Vector3 endPos = playerController.transform.position;
		endPos.z = playerController.transform.position.z + stack * GameManager.SizeSquare;
		endPos.y = playerController.OriginalPos.y;
		// This is the first square boundary ahead. Each time it is passed, LocalPos[1] counts one
		// more square, so the grid row keeps up during the move.
		float mileStone = playerController.transform.position.z + GameManager.SizeSquare;

		//change direction
		playerController.transform.LookAt(playerController.transform.position + Vector3.forward);
		// MoveTowards never overshoots endPos, so z reaches endPos.z and the loop ends. The
		// assignment after the loop snaps away any float gap.
		while (playerController.transform.position.z < endPos.z) {			
			if (playerController.transform.position.z > mileStone) {
				playerController.LocalPos[1]++;
				mileStone += GameManager.SizeSquare;
			}
			playerController.transform.position = Vector3.MoveTowards(playerController.transform.position, endPos, Time.deltaTime * speedDash);
			playerController.transform.Rotate(playerController.transform.right, speedRotate * Time.deltaTime);
			yield return null;
		}
		playerController.transform.position = endPos;
		while (!finish) {
			RaycastHit hit;
			// Only the first collider below decides. Each of the three tags forces one more
			// square, so a run of such squares is crossed one square per pass.
			if (Physics.Raycast(playerController.transform.position, -playerController.transform.up.normalized, out hit)) {
				//continue dash until player go out object
				switch (hit.transform.tag) {
					case "Hazard" :
					case "Poision" :
					case "Summon" :
						endPos = playerController.transform.position;
						endPos.z = playerController.transform.position.z + GameManager.SizeSquare;
						while (playerController.transform.position.z < endPos.z) {
							playerController.transform.position = Vector3.MoveTowards(playerController.transform.position, endPos, Time.deltaTime * speedDash);
							yield return null;
						}
						playerController.transform.position = endPos;
						playerController.LocalPos[1]++;
						break;
					default:
						finish = true;
						break;
				}
			}
			else {
				finish = true;
			}
			yield return null;
		}
		playerController.TrailRender.startWidth = startWidth;
		playerController.TrailRender.endWidth = endWidth;
		playerController.IsImmortal = false;
		// Both grid indices are recomputed from the position, replacing the counts made during the
		// move. With SizeSquare 2 and z 7.9, 7.9 / 2 truncates to row 3.
		playerController.LocalPos[0] = (int)((playerController.transform.position.x + GameManager.SizeSquare) / GameManager.SizeSquare);
		playerController.LocalPos[1] = (int)(playerController.transform.position.z / GameManager.SizeSquare);
		playerController.transform.rotation = Quaternion.Euler(0, 0, 0);
		playerController.Ani.SetInteger("animationIndex", 0);	
	}
}
