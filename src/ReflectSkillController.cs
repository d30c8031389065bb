/*
 * Passive reflect skill. On each BeAttack event it rolls against SkillValue, and on success it
 * marks the player as reflecting and, at the end of the frame, launches a pooled projectile at the
 * first enemy in GameManager's EnemyList. It also shows one "Reflect" badge in the buff panel.
 * OnEnable calls LoadSkillIndex itself and subscribes, and OnDisable unsubscribes so the static
 * event keeps no handler from a disabled skill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WellaZo;
using UnityEngine.UI;

/// <summary>
/// ReflectSkillController
/// </summary>
public class ReflectSkillController : SkillController
{
	[SerializeField]
	private FiredObject firedObject;

	[SerializeField]
	private float timeMoveObject = 0.3f;

	[SerializeField]
	private float curvature = 2;

	private void OnEnable()
	{
		LoadSkillIndex ();
		PlayerController.BeAttack += DoSkill;
	}

	private void OnDisable()
	{
		PlayerController.BeAttack -= DoSkill;
	}

	protected override void LoadSkillIndex()
	{
		StartCoroutine (InvokeBuffPack ());
	}

	private void DoSkill()
	{
		// Random.Range(0, 100) yields 0..99, so SkillValue 10 triggers on 10 of 100 rolls, and 0
		// never triggers.
		int _random = Random.Range (0, 100);
		if (_random < SkillValue) {
			playerController.ISReflect = true;
			StartCoroutine (Reflect ());
		}
	}

	private IEnumerator Reflect()
	{
		yield return new WaitForEndOfFrame ();
		var _gameObject = ObjectPool.Instance.GetObjectForType (firedObject.ToString ());
		var _fireObjectController = _gameObject.GetComponent<FiredObjectController> ();
		Vector3 pos = playerController.transform.position;
		pos.y += 0.2f;
		pos.z += 0.2f;
		if (GameManager.Instance.EnemyList.Count > 0) {
			var _enemyController = GameManager.Instance.EnemyList [0].GetComponent<EnemyController> ();
			_gameObject.transform.LookAt (_enemyController.transform.position);
			// An enemy with less than 2 HP is removed from EnemyList right away, so a following
			// reflect aims at the next enemy in the list.
			if (_enemyController.HealthPoint < 2) {
				GameManager.Instance.EnemyList.Remove (_enemyController.gameObject);
			}
			_gameObject.transform.position = pos;
			// This converts world position to a grid cell. The column shifts x by one square
			// before dividing and truncating, so with SizeSquare 1, x values of -1, 0 and 1 give
			// columns 0, 1 and 2. The row is z divided by SizeSquare.
			_fireObjectController.LocalTarget [0] = (int)((GameManager.SizeSquare + _enemyController.transform.position.x) / GameManager.SizeSquare);
			_fireObjectController.LocalTarget [1] = (int)(_enemyController.transform.position.z/GameManager.SizeSquare);
			_fireObjectController.MaxHeight = curvature;
			_fireObjectController.TargetTag = "Enemy";
			_fireObjectController.TimeMove = timeMoveObject;
			_fireObjectController.IsFree = true;
		}
	}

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
			if (_buffPackController.NameBuff == "Reflect") {
				isAvailable = true;
				break;
			}
		}
			
		// This is the same lookup the other buff skills use: reuse a child already named
		// "Reflect", or add a pooled BuffPack under the panel with its text hidden.
		if (!isAvailable) {
			Debug.Log ("Reflect");
			newBuff = ObjectPool.Instance.GetObjectForType ("BuffPack");
			_buffPackController = newBuff.GetComponent<BuffPackController> ();
			_buffPackController.isShowText = false;
			_buffPackController.Type = TypeBuff.Stack;
			newBuff.transform.SetParent (BuffPanel);
			newBuff.transform.localScale = Vector3.one;
			newBuff.transform.Find ("Icon").GetComponent<Image> ().sprite = SkillIcon;
			var _buffText = newBuff.transform.Find ("Text").GetComponent<Text> ();
			_buffText.text = "1";
			_buffPackController.NameBuff = "Reflect";
		} else {
			_buffPackController.isShowText = false;
			var _buffText = newBuff.transform.Find ("Text").GetComponent<Text> ();
			_buffText.text = "1";
		}
	}
}
