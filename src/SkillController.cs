/*
 * Base class for skill components. It caches the player in Start and, 0.1 s after each enable,
 * calls the LoadSkillIndex hook that subclasses override.
 */
using System.Collections;
using System.Collections.Generic;
using WellaZo;
using UnityEngine;

public class SkillController : MonoBehaviour
{
	public SkillType skillType;

	public SkillName skillName = SkillName.BodyDash;

	public int SkillValue{ get; set; }

	public Sprite SkillIcon{ get; set; }

	protected PlayerController playerController;

	protected Transform BuffPanel;

	private void Start()
	{
		playerController = GameManager.Instance.playerController;
	}

	private void OnEnable()
	{
		StartCoroutine (DelayLoad ());
	}

	protected virtual void LoadSkillIndex()
	{
	}

	private IEnumerator DelayLoad()
	{
		// The delay lets a creator assign SkillValue and SkillIcon before the override reads them,
		// as SkillTreeController does right after creating the prefab.
		yield return new WaitForSeconds (0.1f);
		LoadSkillIndex ();
	}
}
