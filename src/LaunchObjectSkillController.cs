/*
 * Fires pooled projectiles at "Enemy"-tagged targets each time PlayerController raises FireObject
 * while this component is enabled. SkillValue is clamped to 3. In Forward or Back mode it sets how
 * many objects fly, and in Straight mode it sets how many rows ahead a single object lands. Each
 * object comes from ObjectPool by the firedObject name and starts at the player plus posObject.
 * Its FiredObjectController then gets a grid target, arc height, travel time and spin before
 * IsFree is set.
 */
using WellaZo;
using UnityEngine;
/// <summary>
/// LaunchObjectSkillController
/// </summary>
public class LaunchObjectSkillController: SkillController
{
	public FiredObject firedObject;

	[Header ("Config")]
	[SerializeField]
	private LaunchMode launchMode = LaunchMode.Forward;

	[SerializeField]
	private Vector3 posObject = Vector3.zero;

	[SerializeField]
	private int rotateSpeedObject;

	[SerializeField]
	private float maxHeight = 2;

	[SerializeField]
	private float timeMove = 0.5f;

	/// <summary>
	/// This caps SkillValue and also matches the three entries of each direction table, so the loop
	/// index never runs past them.
	/// </summary>
	private const int maxValue = 3;

	private void OnEnable()
	{
		PlayerController.FireObject += FireObject;
	}

	private void OnDisable()
	{
		PlayerController.FireObject -= FireObject;
	}

	private void FireObject()
	{
		// A SkillValue of zero or less fires nothing and plays no sound.
		if (SkillValue > 0) {
			if (SkillValue > maxValue) {
				SkillValue = maxValue;
			}
			SoundManager.Instance.PlaySound (SoundManager.Instance.launchObject);
			if (launchMode != LaunchMode.Straight) {
				// Offsets are (column, row) steps from the player's grid cell. Forward aims ahead,
				// ahead-left and ahead-right, and Back aims ahead, left and right. With LocalPos
				// (2,5), Forward mode and SkillValue 2, the targets are (2,6) and (1,6).
				Vector2[] dir = null;
				if (launchMode == LaunchMode.Forward) {
					dir = new Vector2[3] {
						new Vector2 (0, 1),
						new Vector2 (-1, 1),
						new Vector2 (1, 1)
					};
				}
				if (launchMode == LaunchMode.Back) {
					dir = new Vector2[3] {
						new Vector2 (0, 1),
						new Vector2 (-1, 0),
						new Vector2 (1, 0)
					};
				}
				for (int i = 0; i < SkillValue; i++) {
					var _gameObject = ObjectPool.Instance.GetObjectForType (firedObject.ToString ());
					_gameObject.transform.position = playerController.transform.position + posObject;
					int[] pos = new int[2] {
						playerController.LocalPos [0] + (int)dir [i].x,
						playerController.LocalPos [1] + (int)dir [i].y
					};
					FiredObjectController _fireObjectController = _gameObject.GetComponent<FiredObjectController> ();
					_fireObjectController.IsFree = true;
					_fireObjectController.LocalTarget = pos;
					_fireObjectController.MaxHeight = maxHeight;
					_fireObjectController.TimeMove = timeMove;
					_fireObjectController.RotateSpeed = rotateSpeedObject;
					_fireObjectController.TargetTag = "Enemy";
				}
			} else {
				var _gameObject = ObjectPool.Instance.GetObjectForType (firedObject.ToString ());
				int[] pos = new int[2] {
					playerController.LocalPos [0],
					playerController.LocalPos [1] + SkillValue
				};
				_gameObject.transform.position = playerController.transform.position + posObject;
				FiredObjectController _fireObjectController = _gameObject.GetComponent<FiredObjectController> ();
				_fireObjectController.IsFree = true;
				_fireObjectController.LocalTarget = pos;
				_fireObjectController.MaxHeight = maxHeight;
				// Shorter throws get less time. With timeMove 0.5, SkillValue 1 gives 0.5/3 ≈ 0.17
				// s and SkillValue 3 gives 0.5/1 = 0.5 s.
				_fireObjectController.TimeMove = timeMove / (maxValue + 1 - SkillValue);
				_fireObjectController.RotateSpeed = rotateSpeedObject;
				_fireObjectController.TargetTag = "Enemy";
			}
		}
	}
}
