/*
 * Loads the saved skill tree for the current character and, in the Main scene, spawns that
 * character's chosen skills. Start runs only when the parent Character's sequence number matches
 * CharacterManager's current index. It loads PlayerData, builds and saves defaults when none
 * exist, and otherwise copies progress and per-branch flags into the five SkillData arrays. In
 * Main it also restores XP, level and best scores. It then waits for Playing and, for each branch,
 * creates the first selected skill's prefab and raises the icon events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WellaZo;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SkillTreeController : MonoBehaviour
{
	/// <summary>
	/// Raised once for each spawned Launch or Ultimate skill, with its sprite and a slot: 0 for
	/// Launch, 1 for Ultimate.
	/// </summary>
	public static event Action<Sprite, int> AddImgSkill;

	/// <summary>
	/// Raised with playerIcon when the skills are set up in Main.
	/// </summary>
	public static event Action<Sprite> AddPlayerIcon;

	[Header ("Config")]
	public Sprite playerIcon;
	/// <summary>
	/// The five branches are independent. Index 0 of each is the branch root, and saved data maps
	/// onto each branch by index.
	/// </summary>
	public SkillData[] SkillBrach0;

	public SkillData[] SkillBrach1;

	public SkillData[] SkillBrach2;

	public SkillData[] SkillBrach3;

	public SkillData[] SkillBrach4;

	public int SkillPoint{ get; set; }

	private PlayerController playerController;

	private Character character;

	private void Start()
	{
		// playerController is fetched only in Main, and the stats and high scores are touched only
		// under the same scene check.
		if (SceneManager.GetActiveScene ().name.Equals (SceneName.Main.ToString ())) {
			playerController = GameManager.Instance.playerController;
		}
		// The tree sits under a Character, and a tree whose character is not the current one loads
		// and spawns nothing.
		if (transform.parent.GetComponent<Character> ().characterSequenceNumber == CharacterManager.Instance.CurrentCharacterIndex) {
			character = transform.parent.GetComponent<Character>();
			PlayerData playerData = SaveLoadManager.LoadPlayer (character);
			if (playerData == null) {
				CreateNewInfo ();
			} else {
				LoadInfo (playerData);
			}
			CheckSkillTree ();
			if (SceneManager.GetActiveScene ().name.Equals (SceneName.Main.ToString ())) {
				StartCoroutine (InitializeSkill ());
			}
		}
	}

	private void LoadInfo(PlayerData playerData)
	{
		SkillPoint = playerData.skillPoint;

		if (SceneManager.GetActiveScene ().name.Equals (SceneName.Main.ToString ())) {
			// Stats and best scores go onto the player only in Main, and the best values are also
			// copied into ScoreManager's high-score fields.
			playerController.CurrentXP = playerData.currentXP;
			playerController.Level = playerData.level;
			playerController.BestDistance = playerData.bestDistance;
			playerController.BestStreak = playerData.bestStreak;
			playerController.BestXP = playerData.bestXP;

			ScoreManager.Instance.HighDistance = playerController.BestDistance;
			ScoreManager.Instance.HighStreak = playerController.BestStreak;
			ScoreManager.Instance.HighExp = playerController.BestXP;
		}
		LoadSkillBranch (SkillBrach0, playerData.Branch0);
		LoadSkillBranch (SkillBrach1, playerData.Branch1);
		LoadSkillBranch (SkillBrach2, playerData.Branch2);
		LoadSkillBranch (SkillBrach3, playerData.Branch3);
		LoadSkillBranch (SkillBrach4, playerData.Branch4);
	}

	/// <summary>
	/// Maps a saved branch onto its nodes by index. A value of 0 leaves the node as it was, 1
	/// unlocks it, and 2 or more unlocks and selects it. The saved array must be at least as long
	/// as skillBranch, or the loop indexes past its end. The root's preSkill and isSelected are
	/// cleared first, so the root is selected only if the save says so. Flags on the other nodes
	/// are only ever set here, never cleared.
	/// </summary>
	private void LoadSkillBranch(SkillData[] skillBranch, int[] branchPlayer)
	{
		if (skillBranch.Length > 0) {
			skillBranch [0].preSkill = false;
			skillBranch [0].isSelected = false;
			for (int i = 0; i < skillBranch.Length; i++) {
				if (branchPlayer [i] >= 1) {
					skillBranch [i].isUnlock = true;
				}
				if (branchPlayer [i] > 1) {
					skillBranch [i].isSelected = true;
				}
			}
		}
	}

	/// <summary>
	/// As in LoadInfo, the stats and high scores are reset only in Main, where playerController is
	/// set. Branches 0 and 1 start with their root free, unlocked and selected. Branches 2 to 4
	/// start locked.
	/// </summary>
	private void CreateNewInfo()
	{
		if (SceneManager.GetActiveScene ().name.Equals (SceneName.Main.ToString ())) {
			playerController.CurrentXP = 0;
			playerController.Level = 1;
			playerController.BestDistance = 0;
			playerController.BestStreak = 0;
			playerController.BestXP = 0;

			ScoreManager.Instance.HighDistance = playerController.BestDistance;
			ScoreManager.Instance.HighStreak = playerController.BestStreak;
			ScoreManager.Instance.HighExp = playerController.BestXP;
		}
		if (SkillBrach0.Length > 0) {
			SkillBrach0 [0].preSkill = false;
			SkillBrach0 [0].isUnlock = true;
			SkillBrach0 [0].isSelected = true;
			SkillBrach0 [0].skillPoint = 0;
		}
		if (SkillBrach1.Length > 0) {
			SkillBrach1 [0].preSkill = false;
			SkillBrach1 [0].isUnlock = true;
			SkillBrach1 [0].isSelected = true;
			SkillBrach1 [0].skillPoint = 0;
		}
		if (SkillBrach2.Length > 0) {
			SkillBrach2 [0].preSkill = false;
		}
		if (SkillBrach3.Length > 0) {
			SkillBrach3 [0].preSkill = false;
		}
		if (SkillBrach4.Length > 0) {
			SkillBrach4 [0].preSkill = false;
		}
		// The defaults are saved at once, together with this tree and the character.
		SaveLoadManager.SavePlayer (playerController, gameObject.GetComponent<SkillTreeController>(), character);
	}

	private void CheckSkillTree()
	{
		var _point = 0;
		for (int i = 0; i < SkillBrach0.Length; i++) {
			_point += SkillBrach0 [i].skillPoint;
		}

		for (int i = 0; i < SkillBrach1.Length; i++) {
			_point += SkillBrach1 [i].skillPoint;
		}

		for (int i = 0; i < SkillBrach2.Length; i++) {
			_point += SkillBrach2 [i].skillPoint;
		}

		for (int i = 0; i < SkillBrach3.Length; i++) {
			_point += SkillBrach3 [i].skillPoint;
		}

		for (int i = 0; i < SkillBrach4.Length; i++) {
			_point += SkillBrach4 [i].skillPoint;
		}
	}

	private IEnumerator InitializeSkill()
	{
		// The current character is checked again after the waits, so if the selection changed in
		// the meantime this tree spawns nothing.
		yield return new WaitForSeconds (0.05f);

		while (GameManager.Instance.GameState != GameState.Playing) {
			yield return null;
		}
		if (CharacterManager.Instance.CurrentCharacterIndex == character.characterSequenceNumber) {
			// The null checks skip an event when nothing has subscribed to it.
			if (AddPlayerIcon != null) {
				AddPlayerIcon (playerIcon);
			}
			// Only the first selected node in each branch is spawned because the loop breaks, so
			// Main gets at most one skill per branch. The prefab is created by the skill's enum
			// name and then given its value and sprite. Skills whose type is neither Launch nor
			// Ultimate raise no image event.
			for (int i = 0; i < SkillBrach0.Length; i++) {
				if (SkillBrach0 [i].isSelected) {
					var _skillGameObject = ObjectPool.Instance.CreatePrefab (SkillBrach0 [i].skill.ToString ());
					var _skillController = _skillGameObject.GetComponent <SkillController> ();
					// These are set right after creation, and the base class waits 0.1 s before
					// LoadSkillIndex reads them.
					_skillController.SkillValue = SkillBrach0 [i].skillValue;
					_skillController.SkillIcon = SkillBrach0 [i].skillSprite;

					if (_skillController.skillType == SkillType.Launch) {
						if (AddImgSkill != null) {
							AddImgSkill (SkillBrach0 [i].skillSprite, 0);
						}
					}
					if (_skillController.skillType == SkillType.Ultimate) {
						if (AddImgSkill != null) {
							AddImgSkill (SkillBrach0 [i].skillSprite, 1);
						}
					}
					break;
				}
			}

			// Branches 1 to 4 repeat the branch 0 loop.
			for (int i = 0; i < SkillBrach1.Length; i++) {
				if (SkillBrach1 [i].isSelected) {
					var _skillGameObject = ObjectPool.Instance.CreatePrefab (SkillBrach1 [i].skill.ToString ());
					var _skillController = _skillGameObject.GetComponent <SkillController> ();
					_skillController.SkillIcon = SkillBrach1 [i].skillSprite;
					_skillController.SkillValue = SkillBrach1 [i].skillValue;
					if (_skillController.skillType == SkillType.Launch) {
						if (AddImgSkill != null) {
							AddImgSkill (SkillBrach1 [i].skillSprite, 0);
						}
					}
					if (_skillController.skillType == SkillType.Ultimate) {
						if (AddImgSkill != null) {
							AddImgSkill (SkillBrach1 [i].skillSprite, 1);
						}
					}
					break;
				}
			}

			for (int i = 0; i < SkillBrach2.Length; i++) {
				if (SkillBrach2 [i].isSelected) {
					var _skillGameObject = ObjectPool.Instance.CreatePrefab (SkillBrach2 [i].skill.ToString ());
					var _skillController = _skillGameObject.GetComponent <SkillController> ();
					_skillController.SkillIcon = SkillBrach2 [i].skillSprite;
					_skillController.SkillValue = SkillBrach2 [i].skillValue;
					if (_skillController.skillType == SkillType.Launch) {
						if (AddImgSkill != null) {
							AddImgSkill (SkillBrach2 [i].skillSprite, 0);
						}
					}
					if (_skillController.skillType == SkillType.Ultimate) {
						if (AddImgSkill != null) {
							AddImgSkill (SkillBrach2 [i].skillSprite, 1);
						}
					}
					break;
				}
			}

			for (int i = 0; i < SkillBrach3.Length; i++) {
				if (SkillBrach3 [i].isSelected) {
					var _skillGameObject = ObjectPool.Instance.CreatePrefab (SkillBrach3 [i].skill.ToString ());
					var _skillController = _skillGameObject.GetComponent <SkillController> ();
					_skillController.SkillIcon = SkillBrach3 [i].skillSprite;
					_skillController.SkillValue = SkillBrach3 [i].skillValue;
					if (_skillController.skillType == SkillType.Launch) {
						if (AddImgSkill != null) {
							AddImgSkill (SkillBrach3 [i].skillSprite, 0);
						}
					}
					if (_skillController.skillType == SkillType.Ultimate) {
						if (AddImgSkill != null) {
							AddImgSkill (SkillBrach3 [i].skillSprite, 1);
						}
					}
					break;
				}
			}

			for (int i = 0; i < SkillBrach4.Length; i++) {
				if (SkillBrach4 [i].isSelected) {
					var _skillGameObject = ObjectPool.Instance.CreatePrefab (SkillBrach4 [i].skill.ToString ());
					var _skillController = _skillGameObject.GetComponent <SkillController> ();
					_skillController.SkillIcon = SkillBrach4 [i].skillSprite;
					_skillController.SkillValue = SkillBrach4 [i].skillValue;
					if (_skillController.skillType == SkillType.Launch) {
						if (AddImgSkill != null) {
							AddImgSkill (SkillBrach4 [i].skillSprite, 0);
						}
					}
					if (_skillController.skillType == SkillType.Ultimate) {
						if (AddImgSkill != null) {
							AddImgSkill (SkillBrach4 [i].skillSprite, 1);
						}
					}
					break;
				}
			}
		}
	}
}
