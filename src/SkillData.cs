/*
 * Serializable settings and saved state for one skill-tree node, read by SkillTreeController when
 * it loads and spawns skills.
 */
using System;
using UnityEngine;
[Serializable]
public class SkillData
{
	public bool            isUnlock;

	public bool            isSelected;

	public bool            preSkill;

	public int skillValue;

	public SkillName           skill = SkillName.DarkShuriken;

	public Sprite          skillSprite;

	public int skillPoint = 1;

	public int Coin = 20;
}
