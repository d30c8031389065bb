/*
 * Applies an HP aura passive by setting the player's HPRegen from SkillValue and showing an HPAura
 * icon in the buff panel. InvokeBuffPack waits for GameState.Playing and finds the panel by tag.
 * It then reuses a pack named HPAura or takes a new one from the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WellaZo;
using EasyMobile;
using UnityEngine.UI;

public class HPAuraController : SkillController {

	protected override void LoadSkillIndex () {
		// SkillValue is capped at 90, so the factor below never drops under 0.1.
		if (SkillValue >= 90) {
			SkillValue = 90;
		}
		// The cast comes before the division, so the fraction is kept: SkillValue 30 gives (100 -
		// 30) / 100 = 0.7.
		playerController.HPRegen = (float)(100 - SkillValue) / 100;
		StartCoroutine(InvokeBuffPack());
	}

	private IEnumerator InvokeBuffPack () {
		while (GameManager.Instance.GameState != GameState.Playing) {
			yield return null;
		}
		BuffPanel = GameObject.FindGameObjectWithTag("BuffPanel").transform;
		yield return new WaitForSeconds(.1f);
		GameObject newBuff = null;
		BuffPackController buffPackController = null;
		bool isAvailable = false;
		for (int i=0; i< BuffPanel.transform.childCount; i++) {
			newBuff = BuffPanel.transform.GetChild(i).gameObject;
			buffPackController = BuffPanel.transform.GetChild(i).GetComponent<BuffPackController>();
			if (buffPackController.NameBuff == "HPAura") {
				isAvailable = true;
				break;
			}
		}
		if (!isAvailable) {
			newBuff = ObjectPool.Instance.GetObjectForType("BuffPack");
			buffPackController = newBuff.GetComponent<BuffPackController>();
			buffPackController.isShowText = false;
			buffPackController.Type = TypeBuff.Stack;
			newBuff.transform.SetParent(BuffPanel, true);
			newBuff.transform.localScale = Vector3.one;
			newBuff.transform.Find("Icon").GetComponent<Image>().sprite = SkillIcon;
			Text text = newBuff.transform.Find("Text").GetComponent<Text>();
			text.text = "1";
			buffPackController.NameBuff = "HPAura";
		}
		else {
			buffPackController.isShowText = false;
			Text text = newBuff.transform.Find("Text").GetComponent<Text>();
			text.text = "1";
		}
	}
}
