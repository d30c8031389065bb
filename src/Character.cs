/*
 * Decides whether a character is owned and buys it, storing ownership as a 1 in PlayerPrefs keyed
 * by the character's name.
 */
using UnityEngine;
using WellaZo;
using UnityEngine.UI;
public class Character:MonoBehaviour {
	public int characterSequenceNumber;
	public string characterName;
	public int price;
	public bool isFree;

	public bool IsUnlocked{
		get{
			if (isFree) {
				return true;
			}
			return PlayerPrefs.GetInt(characterName,0)==1;
		}
	}


	void Awake() {
		// Upper-casing fixes the PlayerPrefs key that both IsUnlocked and Unlock read and write.
		characterName = characterName.ToUpper();
	}

	public bool Unlock(){
		if (IsUnlocked) {
			return true;
		}
		if (CoinManager.Instance.Coins>=price) {
			PlayerPrefs.SetInt(characterName,1);
			PlayerPrefs.Save();
			CoinManager.Instance.RemoveCoins(price);

			return true;
		}
		return false;
	}
}
