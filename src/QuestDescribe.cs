using UnityEngine;

/// <summary>
/// Text pieces that QuestManager joins into the quest board's text, one asset per quest kind.
/// </summary>
public class OverQuestDescribe : ScriptableObject {
	public string actionText;
	public string xpText;
	public string distanceText;
	public string turnModeText;
}

public class KillQuestDescribe : ScriptableObject {
	public string actionText;
	public string streakText;
	public string bodyText;
	public string turnModeText;
}

public class CollectQuestDescribe : ScriptableObject {
	public string actionText;
	public string itemText;
	public string bodyText;
	public string turnModeText;
}

public class NonKillQuestDescribe : ScriptableObject {
	public string actionText;
	public string bodyText;
	public string turnModeText;
}
