/*
 * Passive health-steal skill that runs after the base delay. It writes SkillValue into the
 * player's HPBonus and shows one "StealHP" badge in the buff panel, reusing an existing badge or
 * adding a pooled BuffPack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// StealHealthController
/// </summary>
public class StealHealthController : SkillController
{
	protected override void LoadSkillIndex()
	{
		// The value is assigned, not added as ShieldBuffController does with shields, so running
		// this again leaves HPBonus equal to SkillValue instead of doubling it.
		playerController.HPBonus = SkillValue;
		StartCoroutine (InvokeBuffPack ());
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
			// The match is on NameBuff alone, so a single badge serves however many times the
			// coroutine runs.
			if (_buffPackController.NameBuff == "StealHP") {
				isAvailable = true;
				break;
			}
		}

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
			_buffPackController.NameBuff = "StealHP";
		} else {
			_buffPackController.isShowText = false;
			var _buffText = newBuff.transform.Find ("Text").GetComponent<Text> ();
			_buffText.text = "1";
		}
	}
}
