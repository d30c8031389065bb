/*
 * Saves per-character progress and quest state as hand-written binary files under
 * Application.persistentDataPath. PlayerData snapshots player stats and skill-tree state.
 * QuestData snapshots the QuestManager singleton when it is constructed. Every Write method emits
 * fields in a fixed order that its matching Read method consumes in the same order. Adding,
 * removing or reordering a field therefore has to change both sides, and files saved in the old
 * layout will no longer read correctly.
 */
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class PlayerData
{
    public int currentXP;
    public int level;
    public int bestDistance;
    public int bestXP;
    public int bestCoin;
    public int bestStreak;
    public int skillPoint;
    /// <summary>
    /// Each branch array holds one code per skill: 0 locked, 1 unlocked, 2 selected.
    /// </summary>
    public int[] Branch0;
    public int[] Branch1;
    public int[] Branch2;
    public int[] Branch3;
    public int[] Branch4;

    /// <summary>
    /// Used by ReadPlayerData, which fills every field from the file.
    /// </summary>
    public PlayerData()
    {
    }

    public PlayerData(PlayerController playerController, SkillTreeController skillTreeController)
    {
        // Outside the Main scene these stats stay 0 here, and SavePlayer keeps the saved ones.
        // bestCoin is never set here.
        if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals(SceneName.Main.ToString()))
        {            
            currentXP = playerController.CurrentXP;
            level = playerController.Level;
            bestDistance = playerController.BestDistance;
            bestStreak = playerController.BestStreak;
            bestXP = playerController.BestXP;
        }
        
        // Skill points and branches are captured in every scene, and playerController is only
        // dereferenced inside the Main check.
        skillPoint = skillTreeController.SkillPoint;

        // For Branch0, a skill counts as 2 only when it is also unlocked; locked gives 0 and
        // unlocked alone gives 1.
        Branch0 = new int[skillTreeController.SkillBrach0.Length];
        for (int i = 0; i < skillTreeController.SkillBrach0.Length; i++)
        {
            if (skillTreeController.SkillBrach0[i].isUnlock)
            {
                Branch0[i] = 1;
                if (skillTreeController.SkillBrach0[i].isSelected)
                {
                    Branch0[i] = 2;
                }
            }
            else
            {
                Branch0[i] = 0;
            }
        }

        // For Branch1 through Branch4, isSelected alone yields 2 and anything else keeps the
        // array's default of 0.
        Branch1 = new int[skillTreeController.SkillBrach1.Length];
        for (int i = 0; i < skillTreeController.SkillBrach1.Length; i++)
        {
            if (skillTreeController.SkillBrach1[i].isUnlock)
            {
                Branch1[i] = 1;
            }

            if (skillTreeController.SkillBrach1[i].isSelected)
            {
                Branch1[i] = 2;
            }
        }

        Branch2 = new int[skillTreeController.SkillBrach2.Length];
        for (int i = 0; i < skillTreeController.SkillBrach2.Length; i++)
        {
            if (skillTreeController.SkillBrach2[i].isUnlock)
            {
                Branch2[i] = 1;
            }
            if (skillTreeController.SkillBrach2[i].isSelected)
            {
                Branch2[i] = 2;
            }
        }

        Branch3 = new int[skillTreeController.SkillBrach3.Length];
        for (int i = 0; i < skillTreeController.SkillBrach3.Length; i++)
        {
            if (skillTreeController.SkillBrach3[i].isUnlock)
            {
                Branch3[i] = 1;
            }
            if (skillTreeController.SkillBrach3[i].isSelected)
            {
                Branch3[i] = 2;
            }
        }

        Branch4 = new int[skillTreeController.SkillBrach4.Length];
        for (int i = 0; i < skillTreeController.SkillBrach4.Length; i++)
        {
            if (skillTreeController.SkillBrach4[i].isUnlock)
            {
                Branch4[i] = 1;
            }
            if (skillTreeController.SkillBrach4[i].isSelected)
            {
                Branch4[i] = 2;
            }
        }
    }
}

[Serializable]
public class QuestData
{
    public string questName;
    public TypeQuest typeQuest;
    /// <summary>
    /// Stored via ToBinary, so the DateTimeKind survives the round trip.
    /// </summary>
    public DateTime timeStart;
    public bool isComplete;
    public bool isNew;
    public bool isQuestEnable;
    public int currentValue;
    public int countKill;
    public int countNoneKill;
    public int countCollect;
    public int countOver;

    /// <summary>
    /// Reads QuestManager.Instance directly, so the singleton must exist even when this is only
    /// constructed for loading.
    /// </summary>
    public QuestData()
    {
        questName = QuestManager.Instance.currentQuestName;
        typeQuest = QuestManager.Instance.currentTypeQuest;
        timeStart = QuestManager.Instance.timeStart;
        isComplete = QuestManager.Instance.IsQuestComplete;
        isNew = QuestManager.Instance.IsNewQuest;
        isQuestEnable = QuestManager.Instance.IsQuestEnable;
        // Holds QuestManager's currentQuestIndex, despite the field name.
        currentValue = QuestManager.Instance.currentQuestIndex;
        countKill = QuestManager.Instance.CountKillQuest;
        countNoneKill = QuestManager.Instance.CountNoneKillQuest;
        countOver = QuestManager.Instance.CountOverQuest;
        countCollect = QuestManager.Instance.CountCollectQuest;
    }
}

public static class SaveLoadManager
{
    public static void SavePlayer(PlayerController playerController, SkillTreeController skillTreeController, Character character)
    {
        // One file per character, named from characterName, so saves of different characters stay
        // apart.
        string path = "/" + character.characterName + ".sav";
        // Outside Main there is no player, so the stats saved before are kept.
        PlayerData saved = playerController == null ? LoadPlayer(character) : null;
        // The load above must run before this FileMode.Create, which truncates the file; in the
        // other order it would read an empty file.
        FileStream stream = new FileStream(Application.persistentDataPath + path, FileMode.Create);
        BinaryWriter writer = new BinaryWriter(stream);

        PlayerData data = new PlayerData(playerController, skillTreeController);
        // If no earlier save exists, these five stats stay 0 when playerController is null.
        if (saved != null)
        {
            data.currentXP = saved.currentXP;
            data.level = saved.level;
            data.bestDistance = saved.bestDistance;
            data.bestXP = saved.bestXP;
            data.bestStreak = saved.bestStreak;
        }

        WritePlayerData(writer, data);
        writer.Flush();
        stream.Close();
    }

    /// <summary>
    /// Returns null when no file exists. A file shorter than the expected layout makes ReadInt32
    /// throw EndOfStreamException.
    /// </summary>
    public static PlayerData LoadPlayer(Character character)
    {
        string path = "/" + character.characterName + ".sav";
        if (File.Exists(Application.persistentDataPath + path))
        {
            using FileStream stream = new FileStream(Application.persistentDataPath + path, FileMode.Open);
            BinaryReader reader = new BinaryReader(stream);

            PlayerData data = ReadPlayerData(reader);
            stream.Close();

            return data;
        }
        else
        {
            return null;
        }
    }

    public static void SaveQuest()
    {
        string path = "/quest.sav";
        FileStream stream = new FileStream(Application.persistentDataPath + path, FileMode.Create);
        BinaryWriter writer = new BinaryWriter(stream);

        QuestData data = new QuestData();

        WriteQuestData(writer, data);
        writer.Flush();
        stream.Close();
    }

    /// <summary>
    /// Returns false after loading the file into QuestManager, and true when no quest file exists.
    /// </summary>
    public static bool LoadQuest()
    {
        string path = "/quest.sav";
        if (File.Exists(Application.persistentDataPath + path))
        {
            using FileStream stream = new FileStream(Application.persistentDataPath + path, FileMode.Open);
            BinaryReader reader = new BinaryReader(stream);

            QuestData data = ReadQuestData(reader);
            
            // Every field read from the file is copied back into the singleton.
            QuestManager.Instance.currentQuestName = data.questName;
            QuestManager.Instance.currentTypeQuest = data.typeQuest;
            QuestManager.Instance.timeStart = data.timeStart;
            QuestManager.Instance.IsQuestComplete = data.isComplete;
            QuestManager.Instance.IsNewQuest = data.isNew;
            QuestManager.Instance.IsQuestEnable = data.isQuestEnable;
            QuestManager.Instance.currentQuestIndex = data.currentValue;
            QuestManager.Instance.CountCollectQuest = data.countCollect;
            QuestManager.Instance.CountKillQuest = data.countKill;
            QuestManager.Instance.CountNoneKillQuest = data.countNoneKill;
            QuestManager.Instance.CountOverQuest = data.countOver;

            stream.Close();

            return false;
        }
        else
        {          
            return true;
        }
    }

    /// <summary>
    /// The order here must match ReadPlayerData field for field.
    /// </summary>
    private static void WritePlayerData(BinaryWriter writer, PlayerData data)
    {
        writer.Write(data.currentXP);
        writer.Write(data.level);
        writer.Write(data.bestDistance);
        writer.Write(data.bestXP);
        writer.Write(data.bestCoin);
        writer.Write(data.bestStreak);
        writer.Write(data.skillPoint);
        WriteArray(writer, data.Branch0);
        WriteArray(writer, data.Branch1);
        WriteArray(writer, data.Branch2);
        WriteArray(writer, data.Branch3);
        WriteArray(writer, data.Branch4);
    }

    private static PlayerData ReadPlayerData(BinaryReader reader)
    {
        PlayerData data = new PlayerData();
        data.currentXP = reader.ReadInt32();
        data.level = reader.ReadInt32();
        data.bestDistance = reader.ReadInt32();
        data.bestXP = reader.ReadInt32();
        data.bestCoin = reader.ReadInt32();
        data.bestStreak = reader.ReadInt32();
        data.skillPoint = reader.ReadInt32();
        data.Branch0 = ReadArray(reader);
        data.Branch1 = ReadArray(reader);
        data.Branch2 = ReadArray(reader);
        data.Branch3 = ReadArray(reader);
        data.Branch4 = ReadArray(reader);
        return data;
    }

    private static void WriteQuestData(BinaryWriter writer, QuestData data)
    {
        // A presence flag comes first because BinaryWriter.Write(string) throws on null;
        // ReadQuestData restores null when the flag is false.
        writer.Write(data.questName != null);
        if (data.questName != null)
        {
            writer.Write(data.questName);
        }
        writer.Write((int)data.typeQuest);
        writer.Write(data.timeStart.ToBinary());
        writer.Write(data.isComplete);
        writer.Write(data.isNew);
        writer.Write(data.isQuestEnable);
        writer.Write(data.currentValue);
        writer.Write(data.countKill);
        writer.Write(data.countNoneKill);
        writer.Write(data.countCollect);
        writer.Write(data.countOver);
    }

    private static QuestData ReadQuestData(BinaryReader reader)
    {
        // The constructor first copies the live QuestManager values, and each of them is
        // overwritten below.
        QuestData data = new QuestData();
        data.questName = reader.ReadBoolean() ? reader.ReadString() : null;
        data.typeQuest = (TypeQuest)reader.ReadInt32();
        data.timeStart = DateTime.FromBinary(reader.ReadInt64());
        data.isComplete = reader.ReadBoolean();
        data.isNew = reader.ReadBoolean();
        data.isQuestEnable = reader.ReadBoolean();
        data.currentValue = reader.ReadInt32();
        data.countKill = reader.ReadInt32();
        data.countNoneKill = reader.ReadInt32();
        data.countCollect = reader.ReadInt32();
        data.countOver = reader.ReadInt32();
        return data;
    }

    /// <summary>
    /// Writes a length prefix and then the values; null becomes -1. For example, {0, 2, 1} is
    /// written as 3, 0, 2, 1.
    /// </summary>
    private static void WriteArray(BinaryWriter writer, int[] values)
    {
        if (values == null)
        {
            writer.Write(-1);
            return;
        }
        writer.Write(values.Length);
        for (int i = 0; i < values.Length; i++)
        {
            writer.Write(values[i]);
        }
    }

    private static int[] ReadArray(BinaryReader reader)
    {
        int length = reader.ReadInt32();
        // A negative length restores null, while a length of 0 gives an empty array.
        if (length < 0)
        {
            return null;
        }
        int[] values = new int[length];
        for (int i = 0; i < length; i++)
        {
            values[i] = reader.ReadInt32();
        }
        return values;
    }
}
