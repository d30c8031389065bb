/*
 * Collecting this power-up sets the player's coin multiplier for timeActive seconds and shows a
 * CoinBuff entry in the buff panel. ActivePower holds the multiplier, then resets it to 1, lowers
 * the power count and pools the object.
 */
using System.Collections;
using UnityEngine;
using WellaZo;

public class CoinPowerController : CollectObjectController {
	[SerializeField] private  float timeActive = 10f;
	[SerializeField] private int multIndex =2;
	void OnTriggerEnter(Collider other){
		if (other.tag.Equals ("Player")) {
			SoundManager.Instance.PlaySound (SoundManager.Instance.pickup,true,1f);
			playerController.MultiCoin = multIndex;
			body.SetActive (false);
			colliderUnit.enabled = false;
			this.isActive = true;
			// effect
			GameObject effect = ObjectPool.Instance.GetObjectForType("CoinEffect");
			effect.transform.position = new Vector3 (transform.position.x, transform.position.y+0.3f, transform.position.z);

			InvokeBuffPack ();
			StartCoroutine (ActivePower ());
		}
	}


	IEnumerator ActivePower(){
		float t = timeActive;
		while (t>0) {
			// Writing it every frame keeps multIndex in force even if something else changes
			// MultiCoin during the window.
			playerController.MultiCoin = multIndex;
			t -= Time.deltaTime;
			yield return null;
		}
		playerController.MultiCoin = 1;
		isActive = false;
		GameManager.Instance.CountPower--;
		ObjectPool.Instance.PoolObject(gameObject);
	}

	void InvokeBuffPack(){
		GameObject obj= null;
		BuffPackController buff = null;
		bool isExist = false;
		// Scans the panel's children for a buff named CoinBuff, so a second pickup refreshes that
		// entry's text instead of adding a duplicate.
		for(int i=0; i<BuffPanel.transform.childCount;i++){
			obj = BuffPanel.transform.GetChild (i).gameObject;
			buff = BuffPanel.transform.GetChild (i).GetComponent<BuffPackController> ();
			if(buff.NameBuff == "CoinBuff"){
				isExist = true;
				break;
			}
		}
		if (!isExist) {
			obj = ObjectPool.Instance.GetObjectForType ("BuffPack");
			buff = obj.GetComponent<BuffPackController> ();
			buff.isShowText = true;
			buff.Type = TypeBuff.Time;
			// SetParent with true keeps the world transform, so localScale is reset to one
			// afterward.
			obj.transform.SetParent (BuffPanel,true);
			obj.transform.localScale = Vector3.one;
			buff.icon.sprite = powerIcon;
			buff.indexText.text = timeActive.ToString ();
			buff.NameBuff = "CoinBuff";
		} else {
			buff.isShowText = true;
			buff.indexText.text = timeActive.ToString ();
		}
	}
}
