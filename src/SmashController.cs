/*
 * Passive smash skill that subscribes to PlayerController.AttackEnemy while enabled. On each hit
 * it may set the player's IsSmash flag and play the smash sound. On enable it also starts the
 * coroutine that adds or reuses a "Smash" badge in the buff panel, without going through
 * LoadSkillIndex.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WellaZo;

/// <summary>
/// SmashController
/// </summary>
public class SmashController : SkillController
{
	private void OnEnable()
	{
		StartCoroutine (InvokeBuffPack ());
		PlayerController.AttackEnemy += DoPassiveSkill;
	}

	private void OnDisable()
	{
		PlayerController.AttackEnemy -= DoPassiveSkill;
	}

	private void DoPassiveSkill()
	{
		// Range(0, 100) returns 0 to 99, and SkillValue is set to 100 just before the comparison.
		// Every roll therefore passes, so each hit sets IsSmash.
		int _random = Random.Range (0, 100);
		SkillValue = 100;
		if (_random <= SkillValue) {
			SoundManager.Instance.PlaySound (SoundManager.Instance.smash);
			playerController.IsSmash = true;
		}
	}

	private IEnumerator InvokeBuffPack()
	{
		while (GameManager.Instance.GameState != GameState.Playing) {
			yield return null;
		}
		BuffPanel = GameObject.FindGameObjectWithTag ("BuffPanel").transform;

		yield return new WaitForSeconds (0.1f);

		GameObject newBuff = null;
		BuffPackController _buffPackController = null;
		bool isAvailable = false;
		for (int i = 0; i < BuffPanel.transform.childCount; i++) {
			newBuff = BuffPanel.transform.GetChild (i).gameObject;
			_buffPackController = BuffPanel.transform.GetChild (i).GetComponent<BuffPackController> ();
			if (_buffPackController.NameBuff == "Smash") {
				isAvailable = true;
				break;
			}
		}

		// A missing badge is built from a pooled BuffPack with hidden text and Stack type, while
		// an existing one only has its text reset.
		if (!isAvailable) {
			newBuff = ObjectPool.Instance.GetObjectForType ("BuffPack");
			_buffPackController = newBuff.GetComponent<BuffPackController> ();
			_buffPackController.isShowText = false;
			_buffPackController.Type = TypeBuff.Stack;
			newBuff.transform.SetParent (BuffPanel);
			newBuff.transform.localScale = Vector3.one;
			newBuff.transform.Find ("Icon").GetComponent<Image> ().sprite = SkillIcon;
			var _buffText = newBuff.transform.Find ("Text").GetComponent<Text> ();
			_buffText.text = "1";
			_buffPackController.NameBuff = "Smash";
		} else {
			_buffPackController.isShowText = false;
			var _buffText = newBuff.transform.Find ("Text").GetComponent<Text> ();
			_buffText.text = "1";
		}
	}
}
