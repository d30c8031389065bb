/*
 * Base for collectable power-ups: on load it finds the tagged BuffPanel for subclasses and starts
 * spinning the object around its up axis.
 */
using System.Collections;
using UnityEngine;
using WellaZo;
using UnityEngine.UI;
public class CollectObjectController : FixedObjectController {

	protected Transform BuffPanel;

	public PowerUp typePower;
	[Header("Config")]
	[SerializeField] protected Sprite powerIcon;
	[SerializeField] private int speedRotate = 100;

	protected override void LoadFunction(){
		BuffPanel = GameObject.FindGameObjectWithTag ("BuffPanel").transform;
		StartCoroutine (Rotate ());
	}
	IEnumerator Rotate(){
		while (true) {
			// speedRotate is in degrees per second, so 100 makes one turn in 3.6 seconds.
			transform.Rotate(transform.up,speedRotate*Time.deltaTime);
			yield return null;
		}
	}


}
