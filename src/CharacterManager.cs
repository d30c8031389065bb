/*
 * Keeps one manager alive across scene loads and stores the selected character's index in
 * PlayerPrefs, reading 0 when nothing has been saved yet.
 */
using UnityEngine;
using WellaZo;
using UnityEngine.UI;
public class CharacterManager : MonoBehaviour {
	public static readonly string CURRENT_CHARACTER_KEY = "WELLAZO_CURRENT_CHARACTER";
	public static CharacterManager Instance;


	public int CurrentCharacterIndex
	{
		set{
			PlayerPrefs.SetInt(CURRENT_CHARACTER_KEY,value);
			PlayerPrefs.Save ();
		}
		get{
			return PlayerPrefs.GetInt(CURRENT_CHARACTER_KEY,0);
		}
	}

	public GameObject[] characters;



	void Awake() {
		// A later copy destroys itself, so Instance keeps the first one.
		if (Instance) {
			DestroyImmediate( gameObject);
		}
		else {
			Instance = this;
			DontDestroyOnLoad( gameObject);
		}
	}

}
