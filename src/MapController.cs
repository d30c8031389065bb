/*
 * Per-map settings read by GameManager: ground color, length in 8-row units, and the enemies,
 * traps, summons and power-ups it may spawn.
 */
using UnityEngine;
using WellaZo;
using System.Collections.Generic;

public class MapController : MonoBehaviour {
	public MapName mapName = MapName.Forest;

	public Color ColorGround;

	public int mapLength = 3;

	public List<NormalEnemyName> normalEnemyList;

	public List<DangerEnemyName> dangerEnemyList;

	public List<GroundName> trapList;

	public List<summonName> summonList;

	public List<PowerUp> powerUpList;
}
