/*
 * Picks up a shield power when the Player touches it. It plays a sound, adds one to ShieldNumber,
 * lowers GameManager's CountPower, drops a shield effect just above itself and returns itself to
 * the pool. InvokeBuffPack keeps one Shield pack in the buff panel, and that pack's text shows the
 * current shield count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WellaZo;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShieldPowerController : CollectObjectController {

	private void OnTriggerEnter(Collider other) {
		if (other.tag.Equals("Player")) {
			SoundManager.Instance.PlaySound(SoundManager.Instance.pickup, true, 1);
			playerController.ShieldNumber ++;
			GameManager.Instance.CountPower --;		
			GameObject effect = ObjectPool.Instance.GetObjectForType("ShieldEffect");
			effect.transform.position = new Vector3(transform.position.x, transform.position.y + .3f, transform.position.z);
			// This runs after the increment, so the pack's text shows the new count.
			InvokeBuffPack();
			ObjectPool.Instance.PoolObject(gameObject);
		}
	}

	private void InvokeBuffPack () {
		GameObject newBuff = null;
		BuffPackController buffPackController = null;
		bool isAvailable = false;
		for (int i=0; i< BuffPanel.transform.childCount; i++) {
			newBuff = BuffPanel.transform.GetChild(i).gameObject;
			buffPackController = BuffPanel.transform.GetChild(i).GetComponent<BuffPackController>();
			if (buffPackController.NameBuff == "Shield") {
				isAvailable = true;
				break;
			}
		}

		if (!isAvailable) {
			newBuff = ObjectPool.Instance.GetObjectForType("BuffPack");
			buffPackController = newBuff.GetComponent<BuffPackController>();
			buffPackController.isShowText = true;
			buffPackController.Type = TypeBuff.Shield;
			newBuff.transform.SetParent(BuffPanel, true);
			newBuff.transform.localScale = Vector3.one;
			buffPackController.icon.sprite = powerIcon;
			buffPackController.indexText.text = playerController.ShieldNumber.ToString();
			buffPackController.NameBuff = "Shield";
		}
		else {
			buffPackController.isShowText = true;
			buffPackController.indexText.text = playerController.ShieldNumber.ToString();
		}
	}
}
