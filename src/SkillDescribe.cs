using System;

/// <summary>
/// Description of one skill on the upgrade board; '*' in skillContent stands for the skill value.
/// </summary>
[Serializable]
public class SkillDescribe
{
	public SkillName skillName;

	public string skillContent;
}
