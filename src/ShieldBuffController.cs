/*
 * Passive shield skill that runs after the base delay. It adds SkillValue to the player's
 * ShieldNumber, then shows a "Shield" badge whose text is the shield count. It reuses an existing
 * badge with that name or takes a pooled BuffPack, parents it to the panel found by tag and sets
 * its type to Shield.
 */
using System.Collections;
using System.Collections.Generic;
using WellaZo;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ShieldBuffController
/// </summary>
public class ShieldBuffController : SkillController
{
	protected override void LoadSkillIndex()
	{
		// This adds rather than assigns, so shields the player already has are kept: 2 shields
		// plus SkillValue 3 gives 5.
		playerController.ShieldNumber += SkillValue;
		StartCoroutine (InvokeBuffPack ());
	}
	/// <summary>
	/// Unlike the other buffs, this icon shows its text: the current shield count, which the
	/// badge then follows.
	/// </summary>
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
			if (_buffPackController.NameBuff == "Shield") {
				isAvailable = true;
				break;
			}
		}
			
		if (!isAvailable) {
			newBuff = ObjectPool.Instance.GetObjectForType ("BuffPack");
			_buffPackController = newBuff.GetComponent<BuffPackController> ();
			_buffPackController.isShowText = true;
			_buffPackController.Type = TypeBuff.Shield;
			newBuff.transform.SetParent (BuffPanel);
			newBuff.transform.localScale = Vector3.one;
			newBuff.transform.Find ("Icon").GetComponent<Image> ().sprite = SkillIcon;
			var _buffText = newBuff.transform.Find ("Text").GetComponent<Text> ();
			// The count is read when the coroutine gets here, after Playing and a further 0.1 s,
			// so it includes the addition above.
			_buffText.text = playerController.ShieldNumber.ToString ();
			_buffPackController.NameBuff = "Shield";
		} else {
			_buffPackController.isShowText = true;
			var _buffText = newBuff.transform.Find ("Text").GetComponent<Text> ();
			_buffText.text = playerController.ShieldNumber.ToString ();
		}
	}
}
