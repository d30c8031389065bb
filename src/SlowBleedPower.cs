/*
 * Pickup that, on touching the player, sets the player's BleedIndex to slowIndex for timeActive
 * seconds, hides itself, spawns an effect and shows a timed buff icon. When the time runs out,
 * BleedIndex returns to 1, GameManager's power count drops by one and the pickup goes back to the
 * pool.
 */
using System.Collections;
using WellaZo;
using UnityEngine;

public class SlowBleedPower : CollectObjectController
{
	private void OnTriggerEnter(Collider other)
	{
		if (other.tag.Equals("Player"))
		{
			SoundManager.Instance.PlaySound(SoundManager.Instance.pickup, true, 1f);
			this.playerController.BleedIndex = this.slowIndex;
			this.body.SetActive(false);
			this.colliderUnit.enabled = false;
			this.isActive = true;
			GameObject effect = ObjectPool.Instance.GetObjectForType("SlowBleedEffect");
			// The effect is placed 0.3 above the pickup.
			effect.transform.position = new Vector3(base.transform.position.x, base.transform.position.y + 0.3f, base.transform.position.z);
			this.InvokeBuffPack();
			base.StartCoroutine(this.ActivePower());
		}
	}

	private IEnumerator ActivePower()
	{
		// slowIndex is written again every frame so the value holds for the whole window; with the
		// default 10 seconds the reset comes about 10 seconds after pickup.
		for (float t = this.timeActive; t > 0f; t -= Time.deltaTime)
		{
			this.playerController.BleedIndex = this.slowIndex;
			yield return null;
		}
		this.playerController.BleedIndex = 1f;
		this.isActive = false;
		GameManager.Instance.CountPower--;
		ObjectPool.Instance.PoolObject(base.gameObject);
	}

	/// <summary>
	/// Reuses a buff icon under BuffPanel named SlowBleed, so repeated pickups refresh one icon's
	/// text instead of adding more; otherwise takes one from the pool and sets it up.
	/// </summary>
	private void InvokeBuffPack()
	{
		GameObject newBuff = null;
		BuffPackController buffPackController = null;
		bool isAvailable = false;
		for (int i = 0; i < this.BuffPanel.transform.childCount; i++)
		{
			newBuff = this.BuffPanel.transform.GetChild(i).gameObject;
			buffPackController = this.BuffPanel.transform.GetChild(i).GetComponent<BuffPackController>();
			if (buffPackController.NameBuff == "SlowBleed")
			{
				isAvailable = true;
				break;
			}
		}
		if (!isAvailable)
		{
			newBuff = ObjectPool.Instance.GetObjectForType("BuffPack");
			buffPackController = newBuff.GetComponent<BuffPackController>();
			buffPackController.isShowText = true;
			buffPackController.Type = TypeBuff.Time;
			newBuff.transform.SetParent(this.BuffPanel.transform, true);
			newBuff.transform.localScale = Vector3.one;
			buffPackController.icon.sprite = this.powerIcon;
			buffPackController.indexText.text = this.timeActive.ToString();
			buffPackController.NameBuff = "SlowBleed";
		}
		else
		{
			buffPackController.isShowText = true;
			buffPackController.indexText.text = this.timeActive.ToString();
		}
	}

	[SerializeField]
	private float timeActive = 10f;

	[SerializeField]
	[Range(0f, 0.9f)]
	private float slowIndex = 0.5f;
}
