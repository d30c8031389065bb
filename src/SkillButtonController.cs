/*
 * UI button for one skill-tree node. A click forwards ButtonId to SkillUpgradeManager and tints
 * the button with holdColorBtn until ReleaseButtonUp restores the color cached in Awake. The
 * remaining methods grey out or restore the skill and root images.
 */
using System.Collections;
using System.Collections.Generic;
using WellaZo;
using UnityEngine;
using UnityEngine.UI;

public class SkillButtonController : MonoBehaviour
{
	public int[] ButtonId{ get; set; }

	[SerializeField]
	private Button buttonComponent;

	[SerializeField]
	private Image buttonImg;

	[SerializeField]
	private Image rootImg;

	public Image skillImg;

	public Image highlightImg;

	public Text skillPointText;

	public Text coinText;

	[Header ("Config")]
	[SerializeField]
	private Color holdColorBtn = Color.red;

	private Color originalColorBtn;

	private Color lockColorSkill;

	void Start()
	{
		StartCoroutine (Wait ());
	}

	void Awake()
	{
		highlightImg.enabled = false;
		originalColorBtn = buttonComponent.GetComponent<Image> ().color;
		// Halfway between white and black gives an opaque mid grey (0.5, 0.5, 0.5).
		lockColorSkill = Color.Lerp (Color.white, Color.black, 0.5f);
	}

	IEnumerator Wait()
	{
		yield return new WaitForSeconds (0.1f);
		// The listener is added 0.1 s after Start, so clicks before then do nothing.
		buttonComponent.onClick.AddListener (HandleClick);
	}

	public void HandleClick()
	{
		buttonImg.color = holdColorBtn;
		SkillUpgradeManager.Instance.ClickOnSkill(ButtonId);
	}

	public void LockButton()
	{
		skillImg.color = lockColorSkill;
	}

	public void UnlockButton()
	{
		skillImg.color = Color.white;
	}

	public void ReleaseButtonUp()
	{
		buttonImg.color = originalColorBtn;
	}

	public void lockRoot()
	{
		rootImg.color = lockColorSkill;
	}

	public void UnlockRoot()
	{
		rootImg.color = highlightImg.color;
	}

	public void DisableRoot()
   {
		rootImg.enabled = false;
	}
}
