/*
 * Pays coins on attacks as a passive skill and shows a Bounty icon in the buff panel.
 * LoadSkillIndex subscribes DoPassiveSkill to PlayerController.AttackEnemy, which OnDisable
 * removes. It also starts InvokeBuffPack, which waits for play to begin before it touches the UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WellaZo;
using UnityEngine.UI;

public class BountyPassiveController : SkillController {

	protected override void LoadSkillIndex () {
	    PlayerController.AttackEnemy += DoPassiveSkill;
		StartCoroutine(InvokeBuffPack());
	}

	void OnDisable () {
		PlayerController.AttackEnemy -= DoPassiveSkill;
	}

	private void DoPassiveSkill () {
		// Random.Range with int arguments returns 0 to 99, so with SkillValue set to 100 every
		// call passes the check and adds one coin.
		SkillValue = 100;
		int random = Random.Range(0, 100);
		if (random <= SkillValue) {
			CoinManager.Instance.AddCoins(1);
		}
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
		// An existing pack named Bounty is reused, so repeated loads do not add a second icon. The
		// scan stops at the first match.
		for (int i=0; i< BuffPanel.transform.childCount; i++) {
			newBuff = BuffPanel.transform.GetChild(i).gameObject;
			buffPackController = BuffPanel.transform.GetChild(i).GetComponent<BuffPackController>();
			if (buffPackController.NameBuff == "Bounty") {
				isAvailable = true;
				break;
			}
		}
		if (!isAvailable) {
			newBuff = ObjectPool.Instance.GetObjectForType("BuffPack");
			buffPackController = newBuff.GetComponent<BuffPackController>();
			buffPackController.isShowText = false;
			buffPackController.Type = TypeBuff.Stack;
			// The pack keeps its world position while it is parented, then its local scale is
			// reset to one so the pooled pack sits at panel scale.
			newBuff.transform.SetParent(BuffPanel, true);
			newBuff.transform.localScale = Vector3.one;
			newBuff.transform.Find("Icon").GetComponent<Image>().sprite = SkillIcon;
			Text text = newBuff.transform.Find("Text").GetComponent<Text>();
			text.text = "1";
			buffPackController.NameBuff = "Bounty";
		}
		else {
			buffPackController.isShowText = false;
			Text text = newBuff.transform.Find("Text").GetComponent<Text>();
			text.text = "1";
		}
	}
}
