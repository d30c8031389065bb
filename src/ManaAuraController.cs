/*
 * Passive mana skill that runs after the base delay. It sets the player's ManaRegen from
 * SkillValue and shows one "ManaAura" badge in the buff panel, reusing a badge already there or
 * adding a pooled BuffPack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ManaAuraController
/// </summary>
public class ManaAuraController : SkillController
{
	protected override void LoadSkillIndex()
	{
		// SkillValue is a percent bonus over a base of 1, so 20 gives (20+100)/100 = 1.2.
		playerController.ManaRegen = (SkillValue + 100) / 100f;
		StartCoroutine(InvokeBuffPack());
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
			if (_buffPackController.NameBuff == "ManaAura") {
				isAvailable = true;
				break;
			}
		}
			
		// If nothing matched, newBuff still points at the last scanned child, so it is replaced by
		// a pooled object here. Local scale is reset after SetParent, which by default keeps world
		// scale.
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
			_buffPackController.NameBuff = "ManaAura";
		} else {
			_buffPackController.isShowText = false;
			var _buffText = newBuff.transform.Find ("Text").GetComponent<Text> ();
			_buffText.text = "1";
		}
	}
}
