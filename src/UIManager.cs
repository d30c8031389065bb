/*
 * Drives the game's screen-space UI for one scene: it switches panels between the start, playing
 * and game-over layouts and keeps the labels, bars and buttons in step with the game's singletons.
 * Two paths feed it. Static events from the quest, game, player, skill-tree and share controllers
 * call private handlers. Inspector buttons call the public methods, which mostly forward to
 * managers, and many of them log an event and show an interstitial ad first. Update polls coins,
 * score, quest and daily-reward timers every frame, and a self-rescheduling coroutine rechecks the
 * coin-ad button's visibility every requestWebTime seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WellaZo;
using EasyMobile;
using System.Collections;
using System;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Interval in seconds for the Wait coroutine, which re-runs ShowWatchForCoinsBtn; the
    /// inspector clamps it to 3–30.
    /// </summary>
    [Range(3,30),Tooltip("多长时间检查一次是否显示看广告得金币")]
    public int requestWebTime = 3;

    [Header("Object References")]
    public GameObject mainCanvas;
    public GameObject characterSelectionUI;
    public GameObject header;
    public GameObject title;
    public Text coinText;
    public GameObject playBtn;
    public GameObject restartBtn;
    public GameObject goMainHomeBtn;
    public GameObject menuButtons;
    public GameObject dailyRewardBtn;
    public Text dailyRewardBtnText;
    public GameObject rewardUI;
    public GameObject settingsUI;
    public GameObject soundOnBtn;
    public GameObject soundOffBtn;
    public GameObject musicOnBtn;
    public GameObject musicOffBtn;
    public GameObject topGroup;
    public GameObject botGroup;
    public GameObject upgradeBtn;
    public GameObject questBtn;
    public GameObject questBoard;
    public GameObject playerBoard;
    public GameObject acceptQuestBtn;
    public GameObject declineQuestBtn;
    public Text headQuestBoard;
    public Text questText;
    public Text distanceText;
    public Text streakText;
    public Text xpText;
    public Text bestDistanceText;
    public Text bestStreakText;
    public Text bestXPText;
    public Image recordDistanceImg;
    public Image recordStreakImg;
    public Image recordXPImg;
    public Image playerIconImg;
    public Text levelText;
    public Text currentXPText;
    public Image expBar;
    public Image HPImg;
    public Image MPImg;
    public Image newQuestIcon;
    public Image completeQuestIcon;

    [Header("Skill and Buff")]
    public Image skillLImg;
    public Image skillRImg;
    /// <summary>
    /// Raised by DoSkillLeft and DoSkillRight, which are UI button hooks, so listeners never need a
    /// reference to this object.
    /// </summary>
    public static event Action ActiveSkillLeft;
    public static event Action ActiveSkillRight;
    /// <summary>
    /// Raised from ShowQuestBoard each time the board opens, before it is shown.
    /// </summary>
    public static event Action LoadNewQuestText;

    [Header("Premium Features Buttons")]
    public GameObject watchRewardedAdBtn;
    public GameObject leaderboardBtn;
    public GameObject achievementBtn;
    public GameObject iapPurchaseBtn;
    public GameObject removeAdsBtn;
    public GameObject restorePurchaseBtn;

    [Header("In-App Purchase Store")]
    public GameObject storeUI;

    public GameObject ReliveUI;

    [Header("Sharing-Specific")]
    public GameObject shareUI;
    public GameObject container;
    public ShareUIController shareUIController;

    private CameraController camController;
    private Animator dailyRewardAnimator;

    /// <summary>
    /// Target direction of the next share-container animation: true zooms in toward screen centre,
    /// false returns it to its start position.
    /// </summary>
    private bool IsZoomState;//容器是否需要缩放
    /// <summary>
    /// Guards ScaleShareUI so a touch during a running animation is ignored and two coroutines
    /// never move the container at once; Start sets it true.
    /// </summary>
    private bool IszoomFinish;//是否完成缩放
    private bool isWatchAdsForCoinBtnActive;
    /// <summary>
    /// Bar colour captured in Start, restored after each flash in PlusHPEffect.
    /// </summary>
    private Color hpImgColor;
    /// <summary>
    /// World position of the container captured in Start, before any zoom, used to compute the
    /// return speed when zooming out.
    /// </summary>
    private Vector3 containerOrginalPos;
    /// <summary>
    /// All handlers are on static events, so they must be removed in OnDisable; otherwise, after
    /// SceneManager.LoadScene destroys this object, the events would still call into the destroyed
    /// instance.
    /// </summary>
    private void OnEnable()
    {
        QuestManager.RenewQuestEvent += this.RenewQuestInfo;
        QuestManager.LoadQuestText += this.UpdateQuestText;
        QuestManager.UpdateCompleteIcon += this.UI_UpdateCompleteIcon;
        QuestManager.UpdateNewIcon += this.UI_UpdateNewIcon;
        GameManager.GameStateChanged += GameManager_GameStateChanged;
        PlayerController.UpdateLife += UpdateHealthPoint;
        PlayerController.PlusHP += DoPlusEffect;
        PlayerController.UpdateExpBar += ShowExpBar;
        SkillTreeController.AddImgSkill += UIManager_AddImageSkill;
        SkillTreeController.AddPlayerIcon += UIManager_AddPlayerIcon;
        ShareUIController.TouchShareUI += ScaleShareUI;
    }
    private void OnDisable()
    {
        QuestManager.RenewQuestEvent -= this.RenewQuestInfo;
        QuestManager.LoadQuestText -= this.UpdateQuestText;
        QuestManager.UpdateCompleteIcon -= this.UI_UpdateCompleteIcon;
        QuestManager.UpdateNewIcon -= this.UI_UpdateNewIcon;
        GameManager.GameStateChanged -= GameManager_GameStateChanged;
        PlayerController.UpdateLife -= UpdateHealthPoint;
        PlayerController.PlusHP -= DoPlusEffect;
        PlayerController.UpdateExpBar -= ShowExpBar;
        SkillTreeController.AddImgSkill -= UIManager_AddImageSkill;
        SkillTreeController.AddPlayerIcon -= UIManager_AddPlayerIcon;
        ShareUIController.TouchShareUI -= ScaleShareUI;
    }
    /// <summary>
    /// Flips the zoom direction only when the previous animation has ended, then starts it; a touch
    /// mid-animation leaves the state unchanged.
    /// </summary>
    private void ScaleShareUI()
    {
        if (IszoomFinish)
        {
            IsZoomState = !IsZoomState;
            StartCoroutine(ScaleShareUI_IEnum());
        }
       
    }
    /// <summary>
    /// Animates scale and position over about timeComplete seconds. Example: timeComplete 0.5 gives
    /// speedScale 4 per second, so scale 1 reaches 3 in 0.5 s while the container moves by the
    /// offset to screen centre divided by 0.5 s each second. The final assignments snap scale to
    /// exactly 3 or 1, because the per-frame steps overshoot.
    /// </summary>
    IEnumerator ScaleShareUI_IEnum()
    {
        RectTransform rect = container.GetComponent<RectTransform>();
        float timeComplete = 0.5f;
        float speedScale = 2/timeComplete;
        if (IsZoomState)
        {
            // Velocity is measured from the container's current position, so after 0.5 s it lands
            // near the screen centre.
            float speedMoveX = (Screen.width / 2 - rect.transform.position.x)/ timeComplete;
            float speedMoveY = (Screen.height / 2 - rect.transform.position.y) / timeComplete;
            IszoomFinish = false;
            while (container.transform.localScale.x < 3)
            {
                container.transform.localScale += Vector3.one * Time.deltaTime * speedScale;
                rect.transform.position += new Vector3(speedMoveX, speedMoveY, 0) * Time.deltaTime;
                yield return null;
            }
            container.transform.localScale = Vector3.one * 3;
            IszoomFinish = true;
        }
        else
        {
            IszoomFinish = false;
            // Zoom-out reuses the offset from the stored original position to the centre, which
            // reverses the zoom-in move as long as the container started at containerOrginalPos.
            float speedMoveX = (Screen.width / 2 - containerOrginalPos.x) / timeComplete;
            float speedMoveY = (Screen.height / 2 - containerOrginalPos.y) / timeComplete;

            while (container.transform.localScale.x > 1)
            {
                container.transform.localScale -= Vector3.one * Time.deltaTime * speedScale;
                // Subtracting the same velocity walks the container back along the zoom-in path
                // while scale shrinks from 3 to 1.
                rect.transform.position -= new Vector3(speedMoveX, speedMoveY, 0) * Time.deltaTime;
                yield return null;
            }
            container.transform.localScale = Vector3.one;
            IszoomFinish = true;
        }
    }
    /// <summary>
    /// Scales the bars horizontally to the current/max ratio, e.g. 30 of 100 HP gives x = 0.3. The
    /// division is float by int, so maxHP 0 yields infinity or NaN rather than an exception.
    /// Updates outside the Playing state are dropped.
    /// </summary>
    private void UpdateHealthPoint(float hpPlayer, int maxHP, float mpPlayer, int maxMP)
    {
        if (GameManager.Instance.GameState == GameState.Playing)
        {
            Vector3 scale = HPImg.rectTransform.localScale;
            scale.x = hpPlayer / maxHP;
            HPImg.rectTransform.localScale = scale;

            scale = MPImg.rectTransform.localScale;
            scale.x = mpPlayer / maxMP;
            MPImg.rectTransform.localScale = scale;
        }
    }
    private void ShowExpBar(int minLevel, int maxLevel, int startExp, int endExp)
    {
        StartCoroutine(RunExpBar(minLevel, maxLevel, startExp, endExp));
    }
    /// <summary>
    /// Waits until the player board is visible, then animates the bar level by level. Each level's
    /// capacity is level * experienceUp. Example with experienceUp 100, levels 2→3, exp 50→120: the
    /// bar fills 50→200 at 140/s (70% of 200), the level text changes to 3, and then it fills 0→120
    /// of 300 at 210/s. The final lines snap the text to "120 / 300" and the scale to 0.4.
    /// </summary>
    private IEnumerator RunExpBar(int minLevel, int maxLevel, int startExp, int endExp)
    {
        // ShowGameOverUI activates playerBoard; polling here lets the event arrive before the
        // board is shown without the animation being lost.
        while (!playerBoard.activeSelf)
        {
            yield return null;
        }

        levelText.text = "等级 " + minLevel.ToString();
        int maxExp = minLevel * GameManager.Instance.experienceUp;
        float currentExp = startExp;
        currentXPText.text = startExp + " / " + maxExp;
        // Fill rate is 70% of the level's capacity per second, so each full level takes about 1.4
        // s whatever its size.
        float speedRun = Mathf.Lerp(0, maxExp, 0.7f);

        while (minLevel <= maxLevel)
        {
            // Intermediate levels fill to their cap and roll over to zero; only the last level
            // stops at endExp.
            if (minLevel < maxLevel)
            {
                while (currentExp < maxExp)
                {
                    currentExp += Time.deltaTime * speedRun;
                    Vector3 scale = new Vector3(1f, 1f, 1f);
                    scale.x = (currentExp) / (minLevel * GameManager.Instance.experienceUp);
                    expBar.transform.localScale = scale;
                    currentXPText.text = (int)currentExp + " / " + minLevel * GameManager.Instance.experienceUp;
                    yield return null;
                }
                minLevel++;
                currentExp = 0;
                maxExp = minLevel * GameManager.Instance.experienceUp;
                levelText.text = "等级 " + minLevel.ToString();
                speedRun = Mathf.Lerp(0, maxExp, 0.7f);
            }
            else
            {
                speedRun = Mathf.Lerp(0, maxLevel * GameManager.Instance.experienceUp, 0.7f);
                while (currentExp < endExp)
                {
                    currentExp += Time.deltaTime * speedRun;
                    Vector3 scale = new Vector3(1f, 1f, 1f);
                    scale.x = (currentExp) / (maxLevel * GameManager.Instance.experienceUp);
                    expBar.transform.localScale = scale;
                    currentXPText.text = (int)currentExp + " / " + minLevel * GameManager.Instance.experienceUp;
                    yield return null;
                }
                // Pushes minLevel past maxLevel to leave the outer loop after the final level.
                minLevel++;
            }
            yield return null;
        }
        // Snaps to the exact target, since the per-frame increments overshoot endExp.
        currentXPText.text = endExp + " / " + maxLevel * GameManager.Instance.experienceUp;
        Vector3 scale1 = new Vector3(1f, 1f, 1f);
        scale1.x = (float)endExp / (maxLevel * GameManager.Instance.experienceUp);
        expBar.transform.localScale = scale1;

    }



    private void DoPlusEffect(float hpPlayer,int maxHP)
    {
        StartCoroutine(PlusHPEffect(hpPlayer, maxHP));
    }

    /// <summary>
    /// Sets the HP bar to the new ratio, then flashes it three times: wait 0.1 s, show a colour
    /// halfway to white, wait 0.1 s, restore, wait one frame. That is roughly 0.6 s in all. Nothing
    /// happens outside Playing.
    /// </summary>
    private IEnumerator PlusHPEffect(float hpPlayer, int maxHP)
    {
        if (GameManager.Instance.GameState == GameState.Playing)
        {
            Vector3 scale = HPImg.rectTransform.localScale;
            scale.x = hpPlayer / maxHP;
            HPImg.rectTransform.localScale = scale;

            // Lerp with 0.5 blends the stored bar colour halfway toward white for the highlight.
            Color effectColor = Color.Lerp(hpImgColor, Color.white, 0.5f);
            float stack = 3;
            while (stack > 0)
            {
                stack--;
                float t = 0.1f;
                while (t > 0)
                {
                    t -= Time.deltaTime;
                    yield return null;

                }
                HPImg.color = effectColor;
                t = 0.1f;
                while (t > 0)
                {
                    t -= Time.deltaTime;
                    yield return null;

                }
                HPImg.color = hpImgColor;

                yield return null;
            }
        }
    }
    /// <summary>
    /// Caches components and the share container's start position before Reset and ShowStartUI. The
    /// zoom guard must start true or the first share touch would be ignored.
    /// </summary>
    void Start()
    {
        camController = Camera.main.GetComponent<CameraController>();
        dailyRewardAnimator = dailyRewardBtn.GetComponent<Animator>();

        headQuestBoard.text = "新的任务!";
        IszoomFinish = true;
        hpImgColor = HPImg.color;
        containerOrginalPos =container.transform.position;
         
        Reset();
        ShowStartUI();
        // Starts the periodic coin-ad check; it keeps running for the object's lifetime.
        StartCoroutine(Wait(requestWebTime));
    }
    /// <summary>
    /// Each run starts a fresh copy of itself after showing or hiding the button, giving a
    /// repeating timer of requestWebTime seconds.
    /// </summary>
    IEnumerator Wait(float t)
    {
        yield return new WaitForSeconds(t);
        ShowWatchForCoinsBtn();
        StartCoroutine(Wait(requestWebTime));
    }
    void Update()
    {
        // Labels are rewritten every frame from the singletons rather than on change events.
        coinText.text = CoinManager.Instance.Coins.ToString();
        distanceText.text = ScoreManager.Instance.Distance.ToString();
        xpText.text = ScoreManager.Instance.Exp.ToString();
        streakText.text = ScoreManager.Instance.Streak.ToString();

        if (QuestManager.Instance.IsQuestEnable)
        {
            // The quest countdown is built from raw TimeSpan parts, so values are not zero-padded
            // (e.g. 1:5:9), unlike the daily-reward text below.
            headQuestBoard.text = "剩余时间: " + QuestManager.Instance.TimeRemain.Hours + ":" + QuestManager.Instance.TimeRemain.Minutes + ":" + QuestManager.Instance.TimeRemain.Seconds;
        }
        // Only runs while the reward feature is enabled and its button is visible, so the timer
        // text is not updated while hidden.
        if (!DailyRewardController.Instance.disable && dailyRewardBtn.gameObject.activeInHierarchy)
        {
            // Set daily reward button's state (normal/activated/deactivated)
            if (DailyRewardController.Instance.CanRewardNow())
            {
                dailyRewardBtnText.text = "领取您的奖励!";
                dailyRewardAnimator.SetTrigger("activate");
            }
            else
            {
                TimeSpan span = DailyRewardController.Instance.TimeUntilReward;
                // {0:00} pads each part to two digits, e.g. a 1 h 5 m 9 s span shows as 01:05:09.
                dailyRewardBtnText.text = string.Format("下一个奖励 {0:00}:{1:00}:{2:00}", span.Hours, span.Minutes, span.Seconds);
                dailyRewardAnimator.SetTrigger("deactivate");
            }
        }

        // Update sound and music buttons
        if (settingsUI.activeSelf)
        {
            UpdateMuteButtons();
            UpdateMusicButtons();
        }
    }
    private void UI_UpdateCompleteIcon(bool isComplete)
    {
        if (isComplete)
        {
            completeQuestIcon.enabled = true;
        }
        else
        {
            completeQuestIcon.enabled = false;
        }
    }
    private void UI_UpdateNewIcon(bool isNew)
    {
        if (isNew)
        {
            newQuestIcon.enabled = true;
        }
        else
        {
            newQuestIcon.enabled = false;

        }
    }
    /// <summary>
    /// Index 0 fills the left skill slot and 1 the right; any other index is ignored, and a null
    /// sprite only prints a message, leaving the old sprite in place.
    /// </summary>
    private void UIManager_AddImageSkill(Sprite spriteSkill, int index)
    {
        if (index == 0)
        {
            if (spriteSkill != null)
            {
                skillLImg.sprite = spriteSkill;
            }
            else
            {
                print("miss spriteSkill");
            }
        }
        if (index == 1)
        {
            if (spriteSkill != null)
            {
                skillRImg.sprite = spriteSkill;
            }
            else
            {
                print("miss spriteSkill");
            }
        }
    }
    private void UIManager_AddPlayerIcon(Sprite sprite)
    {
        playerIconImg.sprite = sprite;
    }
    public void DoSkillLeft()
    {
        if (ActiveSkillLeft != null)
        {
            ActiveSkillLeft();
        }
    }
    public void DoSkillRight()
    {
        if (ActiveSkillRight != null)
        {
            ActiveSkillRight();
        }
    }
    /// <summary>
    /// Only Playing and GameOver change the UI here; PreGameOver deliberately does nothing.
    /// </summary>
    private void GameManager_GameStateChanged(GameState newState, GameState oldState)
    {
        if (newState == GameState.Playing)
        {
            ShowGameUI();
        }
        else if (newState == GameState.PreGameOver)
        {
            // Delay showing the game over interface because the player might be dying
        }
        else if (newState == GameState.GameOver)
        {
            // Invoke finds the method by its string name one second later, so renaming
            // ShowGameOverUI breaks this without a compile error.
            Invoke("ShowGameOverUI", 1.0f);
        }
    }

    private void OnScoreUpdated(int newScore)
    {
    }

    /// <summary>
    /// Sets the first-frame visibility of every panel; ShowStartUI then turns on the main-menu
    /// parts.
    /// </summary>
    private void Reset()
    {
        mainCanvas.SetActive(true);
        characterSelectionUI.SetActive(false);

        header.SetActive(false);
        title.SetActive(false);
        playBtn.SetActive(false);
        menuButtons.SetActive(false);
        dailyRewardBtn.SetActive(false);
        bool isPremiumOn = IsPremiumFeaturesEnabled();
        isPremiumOn = false;
        iapPurchaseBtn.SetActive(isPremiumOn);
        removeAdsBtn.SetActive(isPremiumOn);
        restorePurchaseBtn.SetActive(isPremiumOn);

        storeUI.SetActive(false);
        settingsUI.SetActive(false);
        shareUI.SetActive(false);

        watchRewardedAdBtn.gameObject.SetActive(false);

    }

    /// <summary>
    /// Starting the game only goes through GameManager; the UI reacts later via the
    /// GameStateChanged event.
    /// </summary>
    public void StartGame()
    {
        GameManager.Instance.StartGame();
    }

    public void EndGame()
    {
        GameManager.Instance.GameOver();
    }

    // Use delay between game over and restart to avoid multiple restart touches
    public void RestartGame()
    {
        GameManager.Instance.RestartGame(0.2f);
    }

    /// <summary>
    /// Main-menu layout. It also clears the three new-record markers that ShowGameOverUI may have
    /// turned on.
    /// </summary>
    public void ShowStartUI()
    {
        settingsUI.SetActive(false);


        playerBoard.SetActive(false);
        recordDistanceImg.enabled = false;
        recordStreakImg.enabled = false;
        recordXPImg.enabled = false;

        topGroup.SetActive(false);
        botGroup.SetActive(false);
        questBoard.SetActive(false);
        questBtn.SetActive(true);
        header.SetActive(true);
        title.SetActive(true);
        playBtn.SetActive(true);
        upgradeBtn.SetActive(true);
        restartBtn.SetActive(false);
        goMainHomeBtn.SetActive(false);
        menuButtons.SetActive(true);
        recordDistanceImg.enabled = false;
        recordStreakImg.enabled = false;
        recordXPImg.enabled = false;
        ShowWatchForCoinsBtn();
        ShowDailyRewardBtn();
    }
    /// <summary>
    /// A finished quest is paid out and replaced first, which marks it new. A new quest offers
    /// Accept and Decline; an active one shows only Decline, which closes the board.
    /// </summary>
    public void ShowQuestBoard()
    {
        if (QuestManager.Instance.IsQuestComplete)
        {
            ShowRewardUI(QuestManager.Instance.Reward());
            // RenewQuest runs after the reward is read, so Reward() still refers to the completed
            // quest.
            QuestManager.Instance.RenewQuest();
            QuestManager.Instance.IsNewQuest = true;
            newQuestIcon.enabled = true;
            acceptQuestBtn.SetActive(true);
            declineQuestBtn.SetActive(true);
        }
        if (QuestManager.Instance.IsNewQuest)
        {
            headQuestBoard.text = "新的任务!";
            acceptQuestBtn.SetActive(true);
            declineQuestBtn.SetActive(true);
        }
        else
        {
            acceptQuestBtn.SetActive(false);
            declineQuestBtn.SetActive(true);
        }
        if (LoadNewQuestText != null)
        {
            LoadNewQuestText();
        }
        questBoard.SetActive(true);
    }
    private void RenewQuestInfo()
    {
        newQuestIcon.enabled = true;
        completeQuestIcon.enabled = false;
        headQuestBoard.text = "新的任务!";
    }
    private void UpdateQuestText(string text)
    {
        questText.text = text;
    }
    public void HideQuestBoard()
    {
        questBoard.SetActive(false);
    }
    /// <summary>
    /// Accepting only takes effect when no quest is running; it clears the new and complete flags,
    /// enables the quest and saves quest state. The board closes either way.
    /// </summary>
    public void AcceptQuest()
    {
        if (!QuestManager.Instance.IsQuestEnable)
        {
            QuestManager.Instance.IsNewQuest = false;
            QuestManager.Instance.IsQuestComplete = false;
            QuestManager.Instance.IsQuestEnable = true;
            newQuestIcon.enabled = false;
            completeQuestIcon.enabled = false;
            SaveLoadManager.SaveQuest();
        }
        HideQuestBoard();
    }

    /// <summary>
    /// Playing layout: hides the menu and shows the in-game top and bottom groups.
    /// </summary>
    public void ShowGameUI()
    {
        header.SetActive(true);
        title.SetActive(false);
        playBtn.SetActive(false);
        menuButtons.SetActive(false);
        dailyRewardBtn.SetActive(false);
        watchRewardedAdBtn.SetActive(false);
        upgradeBtn.SetActive(false);

        topGroup.SetActive(true);
        // When ShowBanner returns true, the top group moves to local y 340, presumably to clear
        // the banner area.
        if (AndroidAdManager.Instance.ShowBanner())
        {
            topGroup.GetComponent<RectTransform>().localPosition = new Vector3(0, 340, 0);
        }

        botGroup.SetActive(true);
        questBoard.SetActive(false);
        questBtn.SetActive(false);

        recordDistanceImg.enabled = false;
        recordStreakImg.enabled = false;
        recordXPImg.enabled = false;
    }

    /// <summary>
    /// Logs the event and requests an interstitial with no callbacks, then loads the main scene at
    /// once without waiting for the ad.
    /// </summary>
    public void GoMainHome()
    {
        AndroidAdManager.Instance.TDonEvent(AndroidAdManager.TDEventType.TD_OtherEvent, "结算界面回主界面弹出插屏");
        AndroidAdManager.Instance.SendOPPOID(58);
        AndroidAdManager.Instance.ShowInterstitialAd(null, null);
        SceneManager.LoadScene(SceneName.Main.ToString());
    }
    /// <summary>
    /// Game-over layout, shown one second after the GameOver state via Invoke. Best values are
    /// always written, but each record marker is only switched on here; ShowStartUI and ShowGameUI
    /// switch them off.
    /// </summary>
    public void ShowGameOverUI()
    {
        AndroidAdManager.Instance.TDonEvent(AndroidAdManager.TDEventType.TD_OtherEvent, "结算界面弹出插屏");
        header.SetActive(true);
        title.SetActive(false);
        playBtn.SetActive(false);
        goMainHomeBtn.SetActive(true);
        restartBtn.SetActive(true);
        menuButtons.SetActive(true);
        settingsUI.SetActive(false);

        playerBoard.SetActive(true);
        upgradeBtn.SetActive(true);
        topGroup.SetActive(false);
        botGroup.SetActive(false);
        questBoard.SetActive(false);
        questBtn.SetActive(true);
        bestDistanceText.text = ScoreManager.Instance.HighDistance.ToString();
        if (ScoreManager.Instance.IsNewHighDis)
        {
            recordDistanceImg.enabled = true;
        }
        bestXPText.text = ScoreManager.Instance.HighExp.ToString();
        if (ScoreManager.Instance.IsNewHighExp)
        {
            recordXPImg.enabled = true;
        }
        bestStreakText.text = ScoreManager.Instance.HighStreak.ToString();
        if (ScoreManager.Instance.IsNewHighStr)
        {
            recordStreakImg.enabled = true;
        }
        ShowDailyRewardBtn();
        // Sharing and the coin-ad button on this screen depend on the premium-features flag.
        if (IsPremiumFeaturesEnabled())
        {
            ShowShareUI();
            ShowWatchForCoinsBtn();

        }
    }

    /// <summary>
    /// Also called every requestWebTime seconds by Wait, so the early return keeps the button
    /// hidden during Playing and Paused.
    /// </summary>
    private void ShowWatchForCoinsBtn()
    {
        if(GameManager.Instance.GameState==GameState.Playing || GameManager.Instance.GameState == GameState.Paused  )
        {
            return;
        }
        if (AndroidAdManager.Instance.showAdCoin())
        {
            // The "activate" trigger fires only when the button goes from hidden to shown, so
            // repeated checks do not restart its animation.
            if (!watchRewardedAdBtn.activeSelf)
            {
                watchRewardedAdBtn.SetActive(true);
                watchRewardedAdBtn.GetComponent<Animator>().SetTrigger("activate");
            }
        }
        else
        {
            watchRewardedAdBtn.SetActive(false);
        }

    }

    private void ShowDailyRewardBtn()
    {
        if (!DailyRewardController.Instance.disable)
        {
            dailyRewardBtn.SetActive(true);
        }
    }

    public void ShowSettingsUI()
    {
        settingsUI.SetActive(true);
    }
    /// <summary>
    /// Closing settings logs an event and requests an interstitial before hiding the panel.
    /// </summary>
    public void HideSettingsUI()
    {
        AndroidAdManager.Instance.TDonEvent(AndroidAdManager.TDEventType.TD_OtherEvent, "关闭设置界面弹出插屏");
        AndroidAdManager.Instance.SendOPPOID(62);
        AndroidAdManager.Instance.ShowInterstitialAd(null, null);
        settingsUI.SetActive(false);
    }

    public void ShowStoreUI()
    {
        storeUI.SetActive(true);
    }

    public void HideStoreUI()
    {
        storeUI.SetActive(false);
    }
    public void ShowReliveUI()
    {
        ReliveUI.SetActive(true);
    }
    /// <summary>
    /// Two-step close for the relive panel; this class never resets it.
    /// </summary>
    public bool m_bWatchAdInRelive;
    /// <summary>
    /// The first call sets the flag and requests an interstitial, but leaves the panel open. Each
    /// later call closes the panel and then runs the optional callback.
    /// </summary>
    public void HideReliveUI(Action close = null)
    {
        if (!m_bWatchAdInRelive )
        {
            m_bWatchAdInRelive = true;
            AndroidAdManager.Instance.TDonEvent(AndroidAdManager.TDEventType.TD_OtherEvent, "关闭复活界面弹出插屏");
            AndroidAdManager.Instance.SendOPPOID(57);
            AndroidAdManager.Instance.ShowInterstitialAd(null, null);
        }
        else
        {
            CloseReliveUI();
            if (close != null)
            {
                close();
            }
        }
    }
    void CloseReliveUI()
    {
        ReliveUI.SetActive(false);
    }

    /// <summary>
    /// Hides the panel directly, bypassing the flag and the ad step in HideReliveUI.
    /// </summary>
    public void HideReliveWhitoutAd()
    {
        ReliveUI.SetActive(false);
    }
    /// <summary>
    /// Hides the main canvas and blurs the camera while the selection UI is open;
    /// CloseCharacterSelectionScene reverses all three steps.
    /// </summary>
    public void ShowCharacterSelectionScene()
    {
        mainCanvas.SetActive(false);
        camController.EnableBlur();
        characterSelectionUI.SetActive(true);
    }

    /// <summary>
    /// The character becomes the current one only when it unlocks (free, bought before, or paid now).
    /// </summary>
    public void SelectCharacter(int index)
    {
        if (CharacterManager.Instance.characters[index].GetComponent<Character>().Unlock())
        {
            CharacterManager.Instance.CurrentCharacterIndex = index;
        }
    }

    public void CloseCharacterSelectionScene()
    {
        AndroidAdManager.Instance.TDonEvent(AndroidAdManager.TDEventType.TD_OtherEvent, "关闭人物选择界面弹出插屏");
        AndroidAdManager.Instance.SendOPPOID(61);
        AndroidAdManager.Instance.ShowInterstitialAd(null, null);
        mainCanvas.SetActive(true);
        camController.DisableBlur();
        characterSelectionUI.SetActive(false);
    }

    /// <summary>
    /// Coins come from the completion callback passed to ShowInterstitialAd, not from this method;
    /// the toast is shown before the ad is requested.
    /// </summary>
    public void WatchRewardedAd()
    {
        AndroidAdManager.Instance.TDonEvent(AndroidAdManager.TDEventType.TD_OtherEvent, "点击观看广告获得金币奖励按钮");
        AndroidAdManager.Instance.SendOPPOID(55);
        AndroidAdManager.Instance.ShowToast("点击广告才可以获得奖励哦!!");
        AndroidAdManager.Instance.ShowInterstitialAd(OnCompleteRewardedAdToEarnCoins, null);
        
    }

    /// <summary>
    /// Shows the configured coin reward, then re-evaluates whether another coin ad is offered.
    /// </summary>
    private void OnCompleteRewardedAdToEarnCoins()
    {
        ShowRewardUI(AdDisplayer.Instance.rewardedCoins);
        if (AndroidAdManager.Instance.showAdCoin())
        {
            watchRewardedAdBtn.SetActive(true);
            watchRewardedAdBtn.GetComponent<Animator>().SetTrigger("activate");
        }
        else
        {
            watchRewardedAdBtn.SetActive(false);
        }
    }

    /// <summary>
    /// The random reward is rounded down to a multiple of 5 by integer division, e.g. 37 → 35 and 4
    /// → 0. The next-reward timer is reset only after the reward is shown.
    /// </summary>
    public void GrabDailyReward()
    {
        if (DailyRewardController.Instance.CanRewardNow())
        {
            int reward = DailyRewardController.Instance.GetRandomReward();
            int reward_comp = (reward/ 5) * 5;
            ShowRewardUI(reward_comp);
            DailyRewardController.Instance.ResetNextRewardTime();
        }
    }

    /// <summary>
    /// The panel is activated before Reward is called, so its controller runs on an active object.
    /// </summary>
    public void ShowRewardUI(int reward)
    {
        rewardUI.SetActive(true);
        rewardUI.GetComponent<RewardUIController>().Reward(reward);
    }

    public void LoadSceneUpgrade()
    {
        SceneManager.LoadScene(SceneName.SkillUpgrade.ToString());
    }
    public void HideRewardUI()
    {
        rewardUI.GetComponent<RewardUIController>().Close();
    }

    /// <summary>
    /// Before the game service is initialized, a tap only starts Init; the leaderboard opens on a
    /// later tap.
    /// </summary>
    public void ShowLeaderboardUI()
    {
        if (GameServiceManager.IsInitialized())
        {
            GameServiceManager.ShowLeaderboardUI();
        }
        else
        {
            GameServiceManager.Init();
        }
    }

    /// <summary>
    /// Same two-tap behaviour as ShowLeaderboardUI: the first tap may only initialize.
    /// </summary>
    public void ShowAchievementsUI()
    {
        if (GameServiceManager.IsInitialized())
        {
            GameServiceManager.ShowAchievementsUI();
        }
        else
        {
            GameServiceManager.Init();
        }
    }

    public void PurchaseRemoveAds()
    {
        InAppPurchaser.Instance.Purchase(InAppPurchaser.Instance.removeAds);
    }

    public void RestorePurchase()
    {
        InAppPurchaser.Instance.RestorePurchase();
    }

    /// <summary>
    /// The screenshot and clip are handed to the share controller before the panel activates, so
    /// they are in place when it is shown.
    /// </summary>
    public void ShowShareUI()
    {
        if (!ScreenshotSharer.Instance.disableSharing)
        {
            shareUIController.ImgTex = ScreenshotSharer.Instance.CapturedScreenshot;
            shareUIController.AnimClip = ScreenshotSharer.Instance.RecordedClip;
            AndroidAdManager.Instance.Show2NInterstitialAd();
            shareUI.SetActive(true);
        }
    }

    
    public void HideShareUI()
    {
        shareUI.SetActive(false);
    }

    public void ToggleSound()
    {
        SoundManager.Instance.ToggleMute();
    }

    public void ToggleMusic()
    {
        SoundManager.Instance.ToggleMusic();
    }

    public void RateApp()
    {
        Utilities.RateApp();
    }

    public void OpenTwitterPage()
    {
        Utilities.OpenTwitterPage();
    }

    public void OpenFacebookPage()
    {
        Utilities.OpenFacebookPage();
    }

    public void ButtonClickSound()
    {
        Utilities.ButtonClickSound();
    }

    /// <summary>
    /// Called every frame while settings are open, so the On/Off pair always mirrors SoundManager
    /// even if muting changes elsewhere.
    /// </summary>
    private void UpdateMuteButtons()
    {
        if (SoundManager.Instance.IsMuted())
        {
            soundOnBtn.gameObject.SetActive(false);
            soundOffBtn.gameObject.SetActive(true);
        }
        else
        {
            soundOnBtn.gameObject.SetActive(true);
            soundOffBtn.gameObject.SetActive(false);
        }
    }

    private void UpdateMusicButtons()
    {
        if (SoundManager.Instance.IsMusicOff())
        {
            musicOffBtn.gameObject.SetActive(true);
            musicOnBtn.gameObject.SetActive(false);
        }
        else
        {
            musicOffBtn.gameObject.SetActive(false);
            musicOnBtn.gameObject.SetActive(true);
        }
    }

    // Check the flag to see if Premium Features has been enabled
    private bool IsPremiumFeaturesEnabled()
    {
        // The null check makes a scene without PremiumFeaturesManager count as disabled instead of
        // throwing.
        return PremiumFeaturesManager.Instance != null && PremiumFeaturesManager.Instance.enablePremiumFeatures;
    }
}
