/*
 * Spends a full MP bar to carry the player onto nearby enemies, up to SkillValue times, while the
 * player is immortal. AggressiveHunt clears queued jumps, waits for any move in progress and sets
 * the player to OriginalPos.y. It then walks EnemyList by index: an enemy within reach is flown to
 * and uses one charge, while an enemy out of reach moves the index on. At the end the player is
 * snapped onto its grid cell.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WellaZo;
using System.Linq;
using EasyMobile;
using UnityEngine.UI;

public class HuntSkillController : SkillController {
	/// <summary>
	/// An enemy is in reach when it is at most SizeSquare * huntArea = 9 units ahead in z.
	/// </summary>
	private const int huntArea = 3;
	[Header("Config")]
	[SerializeField] private float speedHunt = 40;

	private void OnEnable () {
		// Enabling the component resets the charge count to 4, whatever value it held.
		SkillValue = 4;
		UIManager.ActiveSkillRight += ActiveSkill;
	}

	private void OnDisable () {
		UIManager.ActiveSkillRight -= ActiveSkill;
	}

	private void ActiveSkill () {
		if (playerController.CurrentMP >= playerController.MaxMP) {
			StartCoroutine(AggressiveHunt());
		}
	}

	private IEnumerator AggressiveHunt () {
		playerController.CurrentMP = 0;
		//delay in 0.05f
		yield return new WaitForSeconds(.05f);

		playerController.JumpList.Clear();
		playerController.JumpBackList.Clear();
		//waiting for player do next action
		while (playerController.IsJump || playerController.IsBack || playerController.IsPushBack) {
			yield return null;
		}

		SoundManager.Instance.PlaySound(SoundManager.Instance.ultimate, true, 1);
		playerController.CurrentMP = 0;

		int stack = SkillValue;
		int count = 0;
		playerController.IsImmortal = true;
		playerController.IsPull = false;
		playerController.transform.position = new Vector3(playerController.transform.position.x, playerController.OriginalPos.y, playerController.transform.position.z);
		// The loop ends when the charges run out, the list empties, or every remaining index was
		// out of reach.
		while (stack > 0 && GameManager.Instance.EnemyList.Count > 0 && (count < GameManager.Instance.EnemyList.Count)) {
			Vector3 endPos = Vector3.zero;
			// The difference is signed, so enemies behind the player also count as in reach.
			if (GameManager.Instance.EnemyList[count].transform.position.z - playerController.transform.position.z <= GameManager.SizeSquare * huntArea) {
				endPos = GameManager.Instance.EnemyList[count].transform.position;
				endPos.y = playerController.OriginalPos.y;
				playerController.transform.LookAt(endPos);
				while (playerController.transform.position != endPos) {
					playerController.transform.position = Vector3.MoveTowards(playerController.transform.position, endPos, Time.deltaTime * speedHunt);
					yield return null;
				}
				playerController.transform.position = endPos;
				playerController.LocalPos[0] = (int)((playerController.transform.position.x + GameManager.SizeSquare)/ GameManager.SizeSquare);
				playerController.LocalPos[1] = (int)(playerController.transform.position.z / GameManager.SizeSquare);
				// count is not advanced here, so the next pass rechecks the same index, which
				// holds whichever enemy the list has there by then.
				stack--;
				yield return new WaitForSeconds(.1f);
			}
			else {
				count++;
			}
		}
		playerController.IsImmortal = false;
		// This reverses the LocalPos formulas: with SizeSquare 2 and x 4.9, LocalPos[0] is
		// (int)(6.9 / 2) = 3, and x becomes -2 + 3 * 2 = 4.
		playerController.transform.position = new Vector3(-GameManager.SizeSquare + (playerController.LocalPos[0] * GameManager.SizeSquare), playerController.OriginalPos.y, playerController.LocalPos[1] * GameManager.SizeSquare);
	}
}
