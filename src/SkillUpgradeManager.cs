/*
 * Drives the skill upgrade screen. It clones the current character to reach its
 * SkillTreeController and Character, builds one column of pooled buttons per skill branch, and
 * reacts to clicks on those buttons. A click records the [branch, index] pair in currentBranch and
 * types out the skill description. It then does one of three things: selects an already unlocked
 * skill, slides in a confirm board when coins, skill points and the prerequisite allow buying it,
 * or flashes the coin or skill point counter. UpgradeSkill charges skillDataCurrent for the pair
 * last clicked, so ClickOnSkill must run first. Selection and unlock changes are saved through
 * SaveLoadManager.SavePlayer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WellaZo;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SkillUpgradeManager : MonoBehaviour
{
	public static SkillUpgradeManager Instance
	{
		get;
		private set;
	}

	/// <summary>
	/// A newer instance replaces an existing one: the older instance's GameObject is destroyed at
	/// once and Instance points to this one.
	/// </summary>
	private void Awake()
	{
		if (SkillUpgradeManager.Instance == null)
		{
			SkillUpgradeManager.Instance = this;
		}
		else
		{
			UnityEngine.Object.DestroyImmediate(SkillUpgradeManager.Instance.gameObject);
			SkillUpgradeManager.Instance = this;
		}
	}

	private void Start()
	{
		// SetCharacter must run first, because UpdateCoinSkillValue below and most later methods
		// read skillTreeController.
		this.SetCharacter();
		this.skillDataCurrent = new SkillData();
		this.currentBranch = new int[2];
		this.SkillButtonGroup = new List<List<SkillButtonController>>();
		// Top-left local position of the first button column; CreateSkillButton lays out every
		// branch from here.
		this.originalPosBtn = new Vector2(-530f, -60f);
		// The coin text's starting size and both colours are kept so the warning flashes can
		// restore them; both flashes use this single font size.
		this.fontSize = this.coinText.fontSize;
		this.colorCoinText = this.coinText.color;
		this.colorPointText = this.skillPointText.color;
		// Buttons appear only after the coroutine's 0.1 second delay, so SkillButtonGroup stays
		// empty until then.
		base.StartCoroutine(this.CreateSkillButton(this.originalPosBtn));
		this.UpdateCoinSkillValue();
		this.SkillTreeBoard.SetActive(true);
		this.detailSkillBoard.SetActive(true);
		// Resting position of the choice board; both slide coroutines move relative to it.
		this.originPosChoice = this.choiceBoard.transform.localPosition;
		if (AndroidAdManager.Instance.showAdCoin())
		{
			this.watchAdAddCoin.SetActive(true);
		}
		else
		{
			this.watchAdAddCoin.SetActive(false);
		}
	}

	private void Update()
	{
		// Refreshes both counters every frame so coin and skill point changes made elsewhere show
		// up.
		this.UpdateCoinSkillValue();
	}

	/// <summary>
	/// Spawns a copy of the selected character with its Animator off, turned 180 degrees about y at
	/// the origin on layer 0. It then looks for this object's first child tagged Body and, when
	/// found, uses that child in place of the copy. The SkillTreeController comes from the first
	/// child of that object and the Character from the object itself; a missing piece only logs.
	/// </summary>
	private void SetCharacter()
	{
		GameObject characterObject = UnityEngine.Object.Instantiate<GameObject>(CharacterManager.Instance.characters[CharacterManager.Instance.CurrentCharacterIndex]);
		characterObject.GetComponent<Animator>().enabled = false;
		if (characterObject != null)
		{
			characterObject.transform.rotation = Quaternion.Euler(0f, -180f, 0f);
			characterObject.transform.position = new Vector3(0f, 0f, 0f);
			characterObject.layer = 0;
			for (int i = 0; i < characterObject.transform.childCount; i++)
			{
				characterObject.transform.GetChild(i).gameObject.layer = 0;
			}
		}
		else
		{
			UnityEngine.Debug.Log("Miss Char");
		}
		for (int i = 0; i < base.transform.childCount; i++)
		{
			if (base.transform.GetChild(i).tag.Equals("Body"))
			{
				characterObject = base.transform.GetChild(i).gameObject;
				break;
			}
			// Logged only after the last child is checked without a match.
			if (i == base.transform.childCount - 1)
			{
				UnityEngine.Debug.Log("Miss BodyPlayer");
			}
		}
		if (characterObject != null)
		{
			if (characterObject.transform.GetChild(0).GetComponent<SkillTreeController>() != null)
			{
				this.skillTreeController = characterObject.transform.GetChild(0).GetComponent<SkillTreeController>();
			}
			else
			{
				print("Miss SkillTreeController of body GameObject of Player");
			}
			if (characterObject.GetComponent<Character>() != null)
			{
				this.character = characterObject.GetComponent<Character>();
			}
			else
			{
				print("Miss Character of body GameObject of Player");
			}
		}
		else
		{
			print("Miss body player");
		}
	}

	public void ButtonClickSound()
	{
		Utilities.ButtonClickSound();
	}

	/// <summary>
	/// Logs the event, shows a toast, then shows an interstitial ad with ShowRewardUI as its first
	/// callback; that callback opens the reward panel with AdDisplayer's rewardedCoins.
	/// </summary>
	public void WatchRewardAd()
	{
		AndroidAdManager.Instance.TDonEvent(AndroidAdManager.TDEventType.TD_OtherEvent, "点击观看广告获得金币奖励按钮");
		AndroidAdManager.Instance.SendOPPOID(AndroidAdManager.OPPOID.ENTER_SKILLSETINGS_AD);
		AndroidAdManager.Instance.ShowToast("点击广告才可以获得奖励哦!!");
		AndroidAdManager.Instance.ShowInterstitialAd(this.ShowRewardUI, null);
	}

	public void ShowRewardUI()
	{
		this.ShowRewardUI(AdDisplayer.Instance.rewardedCoins);
	}

	public void ShowRewardUI(int reward)
	{
		this.rewardUI.SetActive(true);
		this.rewardUI.GetComponent<RewardUIController>().Reward(reward);
	}

	private void UpdateCoinSkillValue()
	{
		this.coinText.text = CoinManager.Instance.Coins.ToString();
		this.skillPointText.text = "技能点:" + this.skillTreeController.SkillPoint.ToString();
	}

	/// <summary>
	/// buttonID is a [branch, index] pair as set in AddBranchSkillBtn. The previous button is
	/// released only when a different one is clicked. currentBranch starts at [0, 0], so on the
	/// first click branch 0's first button counts as the prior choice.
	/// </summary>
	public void ClickOnSkill(int[] buttonID)
	{
		this.isLoadText = false;
		if (buttonID[0] != this.currentBranch[0] || buttonID[1] != this.currentBranch[1])
		{
			this.SkillButtonGroup[this.currentBranch[0]][this.currentBranch[1]].ReleaseButtonUp();
		}
		SkillData[] skillBranch = null;
		// Branch numbers outside 0 to 4 leave skillBranch null.
		switch (buttonID[0])
		{
		case 0:
			skillBranch = this.skillTreeController.SkillBrach0;
			break;
		case 1:
			skillBranch = this.skillTreeController.SkillBrach1;
			break;
		case 2:
			skillBranch = this.skillTreeController.SkillBrach2;
			break;
		case 3:
			skillBranch = this.skillTreeController.SkillBrach3;
			break;
		case 4:
			skillBranch = this.skillTreeController.SkillBrach4;
			break;
		}
		// currentBranch must be updated before ShowUI, since UpdateSkillTree and later
		// UpgradeSkill read it.
		this.currentBranch[0] = buttonID[0];
		this.currentBranch[1] = buttonID[1];
		// Stops an older description still typing before the new one starts. A warning flash or a
		// choice board slide goes on.
		if (this.skillTextCoroutine != null)
		{
			base.StopCoroutine(this.skillTextCoroutine);
		}
		// The coroutine's first step is a wait, so ShowUI below clears the description before any
		// character is appended.
		this.skillTextCoroutine = base.StartCoroutine(this.ShowSkillText(this.SetStringText(skillBranch[this.currentBranch[1]])));
		this.ShowUI(skillBranch, buttonID[1]);
	}

	/// <summary>
	/// Hides the confirm board first, then picks one outcome. An unlocked skill is selected and
	/// saved. Otherwise coins are checked, then skill points, then the prerequisite. Example: a
	/// locked skill costing 100 coins and 2 points, with 150 coins and 1 point on hand, flashes the
	/// skill point counter.
	/// </summary>
	public void ShowUI(SkillData[] skillData, int posInbranch)
	{
		this.CloseChoiceBoard();
		this.detailSkillText.text = string.Empty;
		this.detailSkillBoard.SetActive(true);
		if (skillData[posInbranch].isUnlock)
		{
			// Makes the clicked skill the only selected one in its branch and moves the highlight
			// to it.
			this.UpdateSkillTree();
			skillData[posInbranch].isSelected = true;
			this.skillDataCurrent = skillData[posInbranch];
			SaveLoadManager.SavePlayer(null, this.skillTreeController, this.character);
		}
		else if (skillData[posInbranch].Coin <= CoinManager.Instance.Coins)
		{
			if (this.skillTreeController.SkillPoint >= skillData[posInbranch].skillPoint)
			{
				// A skill with preSkill set can be bought only once the skill above it in the
				// branch is unlocked; otherwise nothing visible happens.
				if (skillData[posInbranch].preSkill && !skillData[posInbranch - 1].isUnlock)
				{
					print("preeskill");
				}
				else
				{
					this.skillDataCurrent = skillData[posInbranch];
					// Setting IsShowChoice to true lets the slide-in run and halts the slide-out
					// that CloseChoiceBoard started earlier in this same call.
					this.IsShowChoice = true;
					base.StartCoroutine(this.ShowChoiceBoard());
				}
			}
			else
			{
				base.StartCoroutine(this.WarningSkillPoint());
			}
		}
		else
		{
			base.StartCoroutine(this.WarningCoin());
		}
	}

	/// <summary>
	/// Clearing IsShowChoice first makes any running slide-in end without snapping to its open
	/// position.
	/// </summary>
	public void CloseChoiceBoard()
	{
		this.IsShowChoice = false;
		base.StartCoroutine(this.HideChoiceBoard());
	}

	/// <summary>
	/// Shows an interstitial ad, then loads the scene named after SceneName.Main.
	/// </summary>
	public void ChangeScene()
	{
		AndroidAdManager.Instance.TDonEvent(AndroidAdManager.TDEventType.TD_OtherEvent, "关闭技能升级界面弹出插屏");
		AndroidAdManager.Instance.SendOPPOID(AndroidAdManager.OPPOID.EXIT_SKILLSETINGS_AD);
		AndroidAdManager.Instance.ShowInterstitialAd(null, null);
		SceneManager.LoadScene(SceneName.Main.ToString());
	}

	/// <summary>
	/// Builds one column for a branch. Each button carries its [pointer, i] id, shows cost labels
	/// only while locked, shows the highlight when selected, and gets a link state. The caller's
	/// originalPos moves down 90 per button, then 120 right and back to originalY. Example: from
	/// (-530, -60), branch 0 uses x -530 at y -60, -150, -240, and branch 1 starts at (-410, -60).
	/// </summary>
	private void AddBranchSkillBtn(SkillData[] SkillBrach, int pointer, ref Vector2 originalPos, ref float originalY)
	{
		List<SkillButtonController> branchButtons = new List<SkillButtonController>();
		for (int i = 0; i < SkillBrach.Length; i++)
		{
			GameObject buttonObject = ObjectPool.Instance.GetObjectForType("SkillButton");
			SkillButtonController button = buttonObject.GetComponent<SkillButtonController>();
			button.ButtonId = new int[]
			{
				pointer,
				i
			};
			button.skillImg.sprite = SkillBrach[i].skillSprite;
			button.skillPointText.text = SkillBrach[i].skillPoint.ToString();
			button.coinText.text = SkillBrach[i].Coin.ToString();
			if (SkillBrach[i].isUnlock)
			{
				button.UnlockButton();
				button.skillPointText.enabled = false;
				button.coinText.enabled = false;
			}
			else
			{
				button.LockButton();
				button.lockRoot();
			}
			if (SkillBrach[i].isSelected)
			{
				button.highlightImg.enabled = true;
			}
			// Without a prerequisite the link is disabled. With one, the link is shown unlocked
			// only when the previous skill is unlocked; a branch's first skill keeps the locked
			// link set above.
			if (!SkillBrach[i].preSkill)
			{
				button.DisableRoot();
			}
			else if (i - 1 >= 0 && SkillBrach[i - 1].isUnlock)
			{
				button.UnlockRoot();
			}
			// Parenting under the scroll content before setting localPosition makes the
			// coordinates relative to that content.
			buttonObject.transform.SetParent(this.contentScollView.transform);
			buttonObject.transform.localPosition = new Vector3(originalPos.x, originalPos.y, 0f);
			buttonObject.transform.localScale = new Vector3(1f, 1f, 1f);
			originalPos.y -= 90f;
			branchButtons.Add(button);
		}
		this.SkillButtonGroup.Add(branchButtons);
		originalPos.x += 120f;
		originalPos.y = originalY;
	}

	private IEnumerator CreateSkillButton(Vector2 originalPos)
	{
		yield return new WaitForSeconds(0.1f);
		float originalY = originalPos.y;
		this.skillPointText.text = "技能点:" + this.skillTreeController.SkillPoint.ToString();
		// Call order fixes the pointer values that ClickOnSkill and UpdateSkillTree map back to
		// SkillBrach0 through SkillBrach4.
		this.AddBranchSkillBtn(this.skillTreeController.SkillBrach0, 0, ref originalPos, ref originalY);
		this.AddBranchSkillBtn(this.skillTreeController.SkillBrach1, 1, ref originalPos, ref originalY);
		this.AddBranchSkillBtn(this.skillTreeController.SkillBrach2, 2, ref originalPos, ref originalY);
		this.AddBranchSkillBtn(this.skillTreeController.SkillBrach3, 3, ref originalPos, ref originalY);
		this.AddBranchSkillBtn(this.skillTreeController.SkillBrach4, 4, ref originalPos, ref originalY);
	}

	/// <summary>
	/// Buys the skill last chosen in ClickOnSkill: unlocks its button, hides its cost labels,
	/// unlocks the next button's link, takes skillDataCurrent's coins and skill points, marks the
	/// data unlocked and selected, then refreshes the counters and saves.
	/// </summary>
	public void UpgradeSkill()
	{
		this.SkillButtonGroup[this.currentBranch[0]][this.currentBranch[1]].UnlockButton();
		this.SkillButtonGroup[this.currentBranch[0]][this.currentBranch[1]].skillPointText.enabled = false;
		this.SkillButtonGroup[this.currentBranch[0]][this.currentBranch[1]].coinText.enabled = false;
		if (this.currentBranch[1] + 1 < this.SkillButtonGroup[this.currentBranch[0]].Count)
		{
			this.SkillButtonGroup[this.currentBranch[0]][this.currentBranch[1] + 1].UnlockRoot();
		}
		CoinManager.Instance.RemoveCoins(this.skillDataCurrent.Coin);
		this.skillTreeController.SkillPoint -= this.skillDataCurrent.skillPoint;
		this.UpdateSkillTree();
		this.UpdateCoinSkillValue();
		SaveLoadManager.SavePlayer(null, this.skillTreeController, this.character);
	}

	/// <summary>
	/// currentBranch[0] picks the data array; values outside 0 to 4 change no data, but the
	/// highlight line at the end still indexes SkillButtonGroup.
	/// </summary>
	private void UpdateSkillTree()
	{
		switch (this.currentBranch[0])
		{
		case 0:
			this.ChangeSkill(this.skillTreeController.SkillBrach0, this.currentBranch[0]);
			this.skillTreeController.SkillBrach0[this.currentBranch[1]].isSelected = true;
			this.skillTreeController.SkillBrach0[this.currentBranch[1]].isUnlock = true;
			break;
		case 1:
			this.ChangeSkill(this.skillTreeController.SkillBrach1, this.currentBranch[0]);
			this.skillTreeController.SkillBrach1[this.currentBranch[1]].isSelected = true;
			this.skillTreeController.SkillBrach1[this.currentBranch[1]].isUnlock = true;
			break;
		case 2:
			this.ChangeSkill(this.skillTreeController.SkillBrach2, this.currentBranch[0]);
			this.skillTreeController.SkillBrach2[this.currentBranch[1]].isSelected = true;
			this.skillTreeController.SkillBrach2[this.currentBranch[1]].isUnlock = true;
			break;
		case 3:
			this.ChangeSkill(this.skillTreeController.SkillBrach3, this.currentBranch[0]);
			this.skillTreeController.SkillBrach3[this.currentBranch[1]].isSelected = true;
			this.skillTreeController.SkillBrach3[this.currentBranch[1]].isUnlock = true;
			break;
		case 4:
			this.ChangeSkill(this.skillTreeController.SkillBrach4, this.currentBranch[0]);
			this.skillTreeController.SkillBrach4[this.currentBranch[1]].isSelected = true;
			this.skillTreeController.SkillBrach4[this.currentBranch[1]].isUnlock = true;
			break;
		}
		this.SkillButtonGroup[this.currentBranch[0]][this.currentBranch[1]].highlightImg.enabled = true;
	}

	/// <summary>
	/// Clears isSelected and the highlight for every skill in the branch, so at most one stays
	/// selected after UpdateSkillTree. The branch's button list must be at least as long as
	/// skillData.
	/// </summary>
	private void ChangeSkill(SkillData[] skillData, int currentX)
	{
		for (int i = 0; i < skillData.Length; i++)
		{
			this.SkillButtonGroup[currentX][i].GetComponent<SkillButtonController>().highlightImg.enabled = false;
			skillData[i].isSelected = false;
		}
	}

	/// <summary>
	/// Appends one entry every 0.02 seconds; ClickOnSkill stops a previous run before starting a
	/// new one.
	/// </summary>
	private IEnumerator ShowSkillText(string[] skillString)
	{
		yield return new WaitForSeconds(0.02f);
		this.isLoadText = true;
		for (int i = 0; i < skillString.Length; i++)
		{
			if (!this.isLoadText)
			{
				break;
			}
			this.detailSkillText.text += skillString[i];
			yield return new WaitForSeconds(0.02f);
		}
	}

	/// <summary>
	/// Maps each listed SkillName to its display string; any other value returns an empty string.
	/// </summary>
	private string getSkillName(SkillName name)
	{
		string result = string.Empty;
		switch (name)
		{
		case SkillName.WhizzBang:
			result = "嗖嗖嗖";
			break;
		case SkillName.FireOffering:
			result = "火祭";
			break;
		case SkillName.SummonDog:
			result = "召唤犬";
			break;
		case SkillName.Assassinate:
			result = "暗杀";
			break;
		case SkillName.MadSlay:
			result = "疯狂杀戮";
			break;
		case SkillName.ZenithPunch:
			result = "天降正义";
			break;
		case SkillName.Strafe:
			result = "天罚";
			break;
		case SkillName.BodyDash:
			result = "极速冲刺";
			break;
		case SkillName.SonicWave:
			result = "超声波";
			break;
		case SkillName.DarkShuriken:
			result = "黑暗之神";
			break;
		case SkillName.ThunderStick:
			result = "雷霆一击";
			break;
		case SkillName.BlazeRocket:
			result = "火箭弹";
			break;
		case SkillName.DeathScythe:
			result = "死亡审判";
			break;
		case SkillName.BulletDance:
			result = "弹舞";
			break;
		case SkillName.Tempest:
			result = "暴风雨";
			break;
		case SkillName.BloodClaw:
			result = "血爪";
			break;
		case SkillName.ArcaneMana:
			result = "神秘魔法";
			break;
		case SkillName.ArcaneBlood:
			result = "神秘之血";
			break;
		case SkillName.Thirst:
			result = "蝙蝠";
			break;
		case SkillName.MidasGreed:
			result = "迈达斯的贪婪";
			break;
		case SkillName.LightShield:
			result = "光盾";
			break;
		case SkillName.Reflect:
			result = "反射";
			break;
		case SkillName.RageSmash:
			result = "愤怒一击";
			break;
		}
		return result;
	}

	/// <summary>
	/// Sets the header, takes the content of the matching skillDescribe entry (the last one if
	/// several match) and splits it into one-character strings, replacing each "*" with skillValue.
	/// Example: "Hit * times" with value 3 gives H, i, t, space, 3, space, t, i, m, e, s. With no
	/// match the result is empty and only the header changes.
	/// </summary>
	private string[] SetStringText(SkillData skillData)
	{
		string text = string.Empty;
		this.SkillHeader.text = this.getSkillName(skillData.skill);
		int number = 0;
		for (int i = 0; i < this.skillDescribe.Length; i++)
		{
			if (this.skillDescribe[i].skillName == skillData.skill)
			{
				text = this.skillDescribe[i].skillContent;
				number = skillData.skillValue;
			}
		}
		char[] characters = text.ToCharArray();
		string[] letters = new string[characters.Length];
		for (int i = 0; i < characters.Length; i++)
		{
			letters[i] = characters[i].ToString();
		}
		for (int i = 0; i < letters.Length; i++)
		{
			if (letters[i].Equals("*"))
			{
				letters[i] = number.ToString();
			}
		}
		return letters;
	}

	/// <summary>
	/// Runs only while yesButton is hidden, so yesButton's active state doubles as a shown flag.
	/// The board moves left at 150 units a second until it passes one board width left of its
	/// resting x or IsShowChoice turns false, and snaps to exactly one width left only if still
	/// wanted.
	/// </summary>
	private IEnumerator ShowChoiceBoard()
	{
		if (!this.yesButton.activeSelf)
		{
			this.yesButton.SetActive(true);
			float distanceMove = this.choiceBoard.GetComponent<RectTransform>().rect.width;
			while (this.choiceBoard.transform.localPosition.x >= this.originPosChoice.x - distanceMove && this.IsShowChoice)
			{
				this.choiceBoard.transform.Translate(Vector3.left * Time.deltaTime * 150f);
				yield return null;
			}
			if (this.IsShowChoice)
			{
				this.choiceBoard.transform.localPosition = new Vector3(this.originPosChoice.x - distanceMove, this.originPosChoice.y, this.originPosChoice.z);
			}
		}
	}

	/// <summary>
	/// Mirror of ShowChoiceBoard: runs only while yesButton is shown, moves right until back at the
	/// resting x or IsShowChoice turns true, and snaps home only if still unwanted.
	/// </summary>
	private IEnumerator HideChoiceBoard()
	{
		if (this.yesButton.activeSelf)
		{
			this.yesButton.SetActive(false);
			float distanceMove = this.choiceBoard.GetComponent<RectTransform>().rect.width;
			while (this.choiceBoard.transform.localPosition.x <= this.originPosChoice.x && !this.IsShowChoice)
			{
				this.choiceBoard.transform.Translate(Vector3.right * Time.deltaTime * 150f);
				yield return null;
			}
			if (!this.IsShowChoice)
			{
				this.choiceBoard.transform.localPosition = new Vector3(this.originPosChoice.x, this.originPosChoice.y, this.originPosChoice.z);
			}
		}
	}

	/// <summary>
	/// Toggles the coin text ten times, each after at least 0.1 seconds plus a frame, between the
	/// stored look and a colour 60 percent toward red at two points larger. That gives five
	/// flashes, then the stored colour and size are restored.
	/// </summary>
	private IEnumerator WarningCoin()
	{
		Color efxColor = Color.Lerp(this.colorCoinText, Color.red, 0.6f);
		int efxSize = this.fontSize + 2;
		float t1 = 10f;
		bool isWarningShown = false;
		while (t1 > 0f)
		{
			for (float t2 = 0.1f; t2 > 0f; t2 -= Time.deltaTime)
			{
				yield return null;
			}
			if (isWarningShown)
			{
				this.coinText.color = this.colorCoinText;
				this.coinText.fontSize = this.fontSize;
			}
			else
			{
				this.coinText.color = efxColor;
				this.coinText.fontSize = efxSize;
			}
			isWarningShown = !isWarningShown;
			t1 -= 1f;
			yield return null;
		}
		this.coinText.color = this.colorCoinText;
		this.coinText.fontSize = this.fontSize;
	}

	/// <summary>
	/// Same flash on the skill point text, using its own stored colour but the size taken from the
	/// coin text.
	/// </summary>
	private IEnumerator WarningSkillPoint()
	{
		Color efxColor = Color.Lerp(this.colorPointText, Color.red, 0.6f);
		int efxSize = this.fontSize + 2;
		float t1 = 10f;
		bool isWarningShown = false;
		while (t1 > 0f)
		{
			for (float t2 = 0.1f; t2 > 0f; t2 -= Time.deltaTime)
			{
				yield return null;
			}
			if (isWarningShown)
			{
				this.skillPointText.color = this.colorPointText;
				this.skillPointText.fontSize = this.fontSize;
			}
			else
			{
				this.skillPointText.color = efxColor;
				this.skillPointText.fontSize = efxSize;
			}
			isWarningShown = !isWarningShown;
			t1 -= 1f;
			yield return null;
		}
		this.skillPointText.color = this.colorPointText;
		this.skillPointText.fontSize = this.fontSize;
	}

	public GameObject SkillTreeBoard;

	public GameObject choiceBoard;

	public GameObject detailSkillBoard;

	public GameObject contentScollView;

	public GameObject yesButton;

	public Text detailSkillText;

	public Text coinText;

	public Text skillPointText;

	public Text SkillHeader;

	public GameObject rewardUI;

	public GameObject watchAdAddCoin;

	private SkillTreeController skillTreeController;

	private Character character;

	/// <summary>
	/// Button controllers indexed [branch][index in branch], filled by AddBranchSkillBtn.
	/// </summary>
	private List<List<SkillButtonController>> SkillButtonGroup;

	private Vector2 originalPosBtn;

	/// <summary>
	/// Skill whose costs UpgradeSkill charges; set when a skill is selected or offered for
	/// purchase.
	/// </summary>
	private SkillData skillDataCurrent;

	/// <summary>
	/// [branch, index] of the last clicked button, starting at [0, 0].
	/// </summary>
	private int[] currentBranch;

	private bool isLoadText;

	/// <summary>
	/// Handle of the running typing coroutine, so ClickOnSkill can stop it.
	/// </summary>
	private Coroutine skillTextCoroutine;

	private Vector3 originPosChoice;

	/// <summary>
	/// Wanted state of the choice board; the slide coroutines check it every frame and stop when it
	/// flips.
	/// </summary>
	private bool IsShowChoice;

	/// <summary>
	/// Overwritten in Start with the coin text's size.
	/// </summary>
	private int fontSize = 16;

	private Color colorCoinText;

	private Color colorPointText;

	[Header("Config")]
	[SerializeField]
	private SkillDescribe[] skillDescribe;
}
