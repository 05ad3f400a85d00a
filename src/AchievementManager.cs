/*
 * Keeps progress and per-tier unlock flags for each achievement in memory, and loads and saves
 * them with EncryptedPlayerPrefs under keys built from the achievement and tier indices. Callers
 * add progress with AddProgressToAchievement. Each tier whose threshold is crossed is flagged and
 * raised through AchievementUnlockedDelegate, whose own handler adds up the tier's silver and gold
 * rewards and queues the achievement and tier. AddAchievementRewardsToStash and
 * AddUnlockedAchievementsToStash pass those totals and queues to MetaGame and then clear them.
 * In-memory changes are stored only when Save is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementManager
{
	/// <summary>
	/// Created on the first read of Instance, after which every caller shares this one manager.
	/// </summary>
	private static AchievementManager instance;

	public AchievementUnlockedEvent AchievementUnlockedDelegate;//data, achivementTierIndex

	private List<AchievementInfo.AchievementData> allAchievements;
	/// <summary>
	/// Parallel to allAchievements: entry i holds the accumulated progress and one unlock flag per
	/// tier of achievement i.
	/// </summary>
	private AchievementProgress[] currentProgress;

	private int achievementSilversReward;
	private int achievementGoldsReward;

	/// <summary>
	/// Works pairwise with unlockedAchievementsTierID: item k of each list describes the same
	/// unlock until both lists are cleared.
	/// </summary>
	private List<int> unlockedAchievementsIndexInArray;
	private List<int> unlockedAchievementsTierID;

	public AchievementManager()
	{
		// Load fills allAchievements and currentProgress from AchievementInfo and does not use the
		// unlock queues created below.
		Load();

		unlockedAchievementsTierID = new List<int>(3);
		unlockedAchievementsIndexInArray = new List<int>(3);

		// Subscribing the manager's own handler means every unlock raised later adds its rewards
		// and queues itself, as well as reaching any outside listeners.
		AchievementUnlockedDelegate += OnAchievementUnlocked;
	}

	public static AchievementManager Instance
	{
		get
		{
			if(instance == null) { instance = new AchievementManager(); }
			return instance;
		}
	}

	public float[] GetAchievementValues(int id)
	{
		AchievementInfo.AchievementTier[] tier = allAchievements[id].GetElements();
		float[] values = new float[tier.Length];

		for(int i = 0; i < values.Length; i++)
			values[i] = tier[i].Value;

		return values;
	}

	public float GetAchievementProgress(int id)
	{
		// Out-of-range ids are clamped, not rejected: with 10 achievements, id -1 reads entry 0
		// and id 99 reads entry 9.
		return currentProgress[Mathf.Clamp(id,0,currentProgress.Length-1)].Progress;
	}

	public bool IsAchievementUnlocked(int id, int subId = 0)
	{
		int idClamp = currentProgress.Length;
		// The tier index is clamped the same way, to the unlock array of the already clamped
		// achievement.
		int subIdClamp = currentProgress[Mathf.Clamp(id,0,idClamp-1)].Unlocked.Length;
		return currentProgress[Mathf.Clamp(id,0,idClamp-1)].Unlocked[Mathf.Clamp(subId,0,subIdClamp-1)];
	}

	public void AddProgressToAchievement(int id, float progressToAdd)
	{
		// Unlike the getters, this method ignores an invalid id, so no progress is added.
		if(id >= 0 && id < currentProgress.Length)
		{

			currentProgress[id].Progress+=progressToAdd;
			float[] achievementValues = GetAchievementValues(id);
			// Example: tier values 10, 50 and 100, with progress 45 raised by 10 to 55, unlock
			// tiers 0 and 1 in the same call if both were still locked, raising the delegate once
			// for each. Tier 2 stays locked.
			for(int i = 0; i < achievementValues.Length; i++)
			{if(!currentProgress[id].Unlocked[i] && currentProgress[id].Progress >= achievementValues[i])
				{
					currentProgress[id].Unlocked[i] = true;
					AchievementUnlockedDelegate(allAchievements[id], i);
				}
			}
		}
	}	

	public void Load()
	{
		int length = AchievementInfo.instance.AllAchievements.Length;
		allAchievements = new List<AchievementInfo.AchievementData>(length);
		currentProgress = new AchievementProgress[length];

		for(int i = 0; i < length; i++)
		{
			allAchievements.Add(AchievementInfo.instance.AllAchievements[i]);
			// Missing keys default to zero progress and false flags, so a first run starts with
			// everything locked.
			currentProgress[i].Progress = EncryptedPlayerPrefs.GetFloat("achievement_P_" + i.ToString(),0);
			currentProgress[i].Unlocked = new bool[allAchievements[i].GetElements().Length];

			for(int j = 0; j < AchievementInfo.instance.AllAchievements[i].GetElements().Length; j++)
			{
				// Keys combine the tier index and the achievement index, so tier 2 of achievement
				// 5 reads achievement_U2_5.
				currentProgress[i].Unlocked[j] = System.Convert.ToBoolean(EncryptedPlayerPrefs.GetInt("achievement_U" + j.ToString() + "_" + i.ToString(),0));
			}
		}
	}

	public void Save()
	{
			for(int i = 0; i < currentProgress.Length; i++)
			{
				EncryptedPlayerPrefs.SetFloat("achievement_P_" + i.ToString(),currentProgress[i].Progress);

				for(int j = 0; j < currentProgress[i].Unlocked.Length; j++)
				{
					EncryptedPlayerPrefs.SetInt("achievement_U" + j.ToString() + "_" + i.ToString(),System.Convert.ToInt32(currentProgress[i].Unlocked[j]));
				}
			}
	}

	/// <summary>
	/// Overwrites only the stored values. A manager that is already loaded keeps its in-memory
	/// progress until Load runs again.
	/// </summary>
	public static void ResetAchievementsProgress()
	{
		for (int i = 0; i < AchievementInfo.instance.AllAchievements.Length; i++)
		{
			EncryptedPlayerPrefs.SetFloat("achievement_P_" + i.ToString(), 0f);
			for (int j = 0; j < AchievementInfo.instance.AllAchievements[i].GetElements().Length; j++)
			{
				EncryptedPlayerPrefs.SetInt("achievement_U" + j.ToString() + "_" + i.ToString(), System.Convert.ToInt32(false));
			}
		}
	}

	public void AddAchievementRewardsToStash()
	{
		MetaGame.instance.AddCoinsToStash(achievementSilversReward);
		MetaGame.instance.AddDiamondsToStash(achievementGoldsReward);

		achievementSilversReward = 0;
		achievementGoldsReward = 0;
	}

	public void AddUnlockedAchievementsToStash()
	{
		// Copies are passed because both lists are cleared at the end of this method.
		MetaGame.instance.SaveAchievementsToStash(new List<int>(unlockedAchievementsIndexInArray),new List<int>(unlockedAchievementsTierID));

		for(int i = 0; i < unlockedAchievementsIndexInArray.Count; i++)
		{
			int indexInArray = unlockedAchievementsIndexInArray[i];
			int id = unlockedAchievementsTierID[i];

			if(Social.localUser.authenticated)
			{
				// The queued AchievementId is used as an index into allAchievements, so it has to
				// equal the achievement's position in that list.
				string achievementID = allAchievements[indexInArray].GetElements()[id].GPGSAchievementID;
				Social.ReportProgress(achievementID,100d,null);
			}
		}
		// The queues are cleared whether or not the user was authenticated, so each queued unlock
		// is handed on only once.
		unlockedAchievementsIndexInArray.Clear();
		unlockedAchievementsTierID.Clear();
	}

	private void OnAchievementUnlocked(AchievementInfo.AchievementData data, int tierIndex)
	{
		var achievement = data.GetElements()[tierIndex];
		achievementSilversReward += achievement.Silvers;
		achievementGoldsReward += achievement.Golds;

		unlockedAchievementsTierID.Add(tierIndex);
		unlockedAchievementsIndexInArray.Add(data.AchievementId);

	}

	public delegate void AchievementUnlockedEvent(AchievementInfo.AchievementData data, int tierIndex);
	public struct AchievementProgress
	{
		public float Progress;
		public bool[] Unlocked;
	}
}
