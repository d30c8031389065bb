/*
 * Ultimate skill bound to UIManager.ActiveSkillRight. On a full mana bar it spends the mana,
 * clears queued moves, turns the player to face +z and plays the summon animation and effect. It
 * then waits for any jump or push-back to finish and spawns three pooled spirits in a row along x
 * at the player's depth.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// SummonSpiritController
/// </summary>
public class SummonSpiritController : SkillController
{
	[Header ("Config")]
	[SerializeField]
	private Spirit spiritUnit;

	private void OnEnable()
	{
		SkillValue = 3;
		UIManager.ActiveSkillRight += DoSkillRight;
	}

	private void OnDisable()
	{
		UIManager.ActiveSkillRight -= DoSkillRight;
	}

	private void DoSkillRight()
	{
		// Runs only on a full mana bar. MP is reset to 0 at once, so a second press finds it empty.
		if (playerController.CurrentMP >= playerController.MaxMP) {
			StartCoroutine (SummonMonster ());
		}
	}

	private IEnumerator SummonMonster()
	{
		playerController.CurrentMP = 0;
		playerController.JumpList.Clear ();
		playerController.JumpBackList.Clear ();
		playerController.transform.LookAt (new Vector3(playerController.transform.position.x,playerController.transform.position.y,playerController.transform.position.z + 1));
		playerController.Ani.SetInteger ("animationIndex", 4);

		var _effect = ObjectPool.Instance.GetObjectForType ("SummonEffect");
		var posEffect = playerController.transform.position;
		posEffect.x = 0;
		posEffect.y = 0;
		_effect.transform.position = posEffect;

		while (playerController.IsJump || playerController.IsBack || playerController.IsPushBack) {
			yield return null;
		}

		// Mana is zeroed again because it may have refilled during the wait.
		playerController.CurrentMP = 0;
		var _stack = SkillValue;
		WellaZo.SoundManager.Instance.PlaySound (WellaZo.SoundManager.Instance.ultimate);

		for (var i = 0; i < 3; i++) {
			var _gameObject = ObjectPool.Instance.GetObjectForType (spiritUnit.ToString ());
			var _spiritController = _gameObject.GetComponent<SpiritController> ();
			_spiritController.Step = _stack;
			var pos = playerController.transform.position;
			// The spirits stand one square apart around x = 0, so with SizeSquare 1 they are at
			// -1, 0 and 1. Each gets Step from SkillValue, which is read once before the loop.
			pos.x = -GameManager.SizeSquare + i * GameManager.SizeSquare;
			pos.y = 0;
			_gameObject.transform.position = pos;
		}
	}
}
