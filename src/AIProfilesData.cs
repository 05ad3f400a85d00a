/*
 * Asset holding the pool of AI profiles and a per-player-level table of four difficulty ranges,
 * used to choose the opponents for a race. OnValidate keeps the table's levels strictly
 * increasing. GetAIProfilesBasedOnLevel picks the table row for the player's level and fills one
 * slot per range from a shuffled copy of the pool, falling back to the easiest remaining profile
 * when nothing matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIProfilesData : ScriptableObject {
	
	public AIProfile[]				Profiles;
	public AISpawnSelection			SelectionBasis;

	[System.Serializable]
	public class AISpawnSelection {
		public Data[]				Selections = new Data[8];

		[System.Serializable]
		public class Data {
			[HideInInspector]
			public string					title = "Level 1";
			public int						Level = 1;
			public RangeValue				Difficulty_1	= new RangeValue(5f, 5f, 1f, 10f);
			public RangeValue				Difficulty_2	= new RangeValue(5f, 5f, 1f, 10f);
			public RangeValue				Difficulty_3	= new RangeValue(5f, 5f, 1f, 10f);
			public RangeValue				Difficulty_4	= new RangeValue(5f, 5f, 1f, 10f);
		}
	}
		
	[HideInInspector]
	public GameObject				AICarTemplate;
	[HideInInspector]
	public CarComponentsAsset		componentsAsset;
	[HideInInspector]
	public string					savePath			= "Assets/Resources";

	public void UpdateProfiles(AIProfile[] newProfiles) {
		// Replaces the array with copies, so later edits to newProfiles do not reach the asset.
		Profiles	= new AIProfile[newProfiles.Length];
		
		for (int i = 0; i < Profiles.Length ; i++) {
			Profiles[i]	= new AIProfile(newProfiles[i]);
		}
	}

	void OnValidate () {
		if (SelectionBasis != null)
		{
			for (int i = 0; i < SelectionBasis.Selections.Length; i++)
			{
				if (SelectionBasis.Selections[i] != null)
				{
					if (i == 0)
					{
						SelectionBasis.Selections[i].Level	= Mathf.Max(SelectionBasis.Selections[i].Level, 1);
					}
					else
					{
						// Each level is forced to at least one above the previous; for example,
						// levels 1, 1, 3 become 1, 2, 3.
						SelectionBasis.Selections[i].Level	= Mathf.Max(SelectionBasis.Selections[i].Level, SelectionBasis.Selections[i - 1].Level + 1);
					}

					SelectionBasis.Selections[i].title	= "Level " + SelectionBasis.Selections[i].Level;
				}
			}
		}
	}

	///<summary> Selects which AI to spawn for the next race, based on the current player's level </summary>
	public List<AIProfile> GetAIProfilesBasedOnLevel() {
		List<AIProfile>		returnBuffer		= new List<AIProfile>(4);
		List<AIProfile>		randomizedBuffer	= new List<AIProfile>(Profiles.Length);

		List<AIProfile>		copyOfBuffer		= new List<AIProfile>(Profiles.Length);

		// Builds two independent copies of the pool: copyOfBuffer, sorted by ascending difficulty
		// through insertion, and randomizedBuffer, shuffled by inserting each profile at a random
		// position from 0 to its current count.
		for (int i = 0; i < Profiles.Length; i++)
		{
			int					index		= Random.Range(0, randomizedBuffer.Count + 1);
			if (copyOfBuffer.Count == 0 || Profiles[i].Difficulty >= copyOfBuffer[copyOfBuffer.Count - 1].Difficulty)
			{
				copyOfBuffer.Add(new AIProfile(Profiles[i]));
			}
			else if (Profiles[i].Difficulty <= copyOfBuffer[0].Difficulty)
			{
				copyOfBuffer.Insert(0, new AIProfile(Profiles[i]));
			}
			else
			{
				for (int j = 1; j < copyOfBuffer.Count; j++)
				{
					if (copyOfBuffer[j].Difficulty > Profiles[i].Difficulty)
					{
						copyOfBuffer.Insert(j, new AIProfile(Profiles[i]));
						break;
					}
				}
			}

			randomizedBuffer.Insert(index, new AIProfile(Profiles[i]));

		}



		int					playerLevel		= MetaGame.instance.Level;


		for (int i = 0; i < SelectionBasis.Selections.Length; i++)
		{
			AISpawnSelection.Data		currentData		= SelectionBasis.Selections[i];

			// Chooses the first row whose next row's level is above the player's, or else the last
			// row. With levels 1, 5, 10, player level 7 uses row 5 and level 12 uses row 10, and a
			// player below the first level still gets row 0.
			if (i == SelectionBasis.Selections.Length - 1 || SelectionBasis.Selections[i + 1].Level > playerLevel)
			{
				bool						foundAI				= false;

				for (int j = 0; j < randomizedBuffer.Count; j++)
				{
					int								difficulty			= randomizedBuffer[j].Difficulty;
					
					// Takes the first shuffled profile whose difficulty lies inclusively within
					// this slot's range and removes it, so later slots cannot pick it again.
					if (difficulty >= currentData.Difficulty_1.LowBound && difficulty <= currentData.Difficulty_1.HighBound)
					{
						returnBuffer.Add(randomizedBuffer[j]);
						randomizedBuffer.RemoveAt(j);
						foundAI			= true;
						break;
					}
				}

				if (!foundAI)
				{
					// When nothing matches, the easiest profile left in the sorted copy fills the
					// slot.
					returnBuffer.Add(copyOfBuffer[0]);
					copyOfBuffer.RemoveAt(0);
				}

				foundAI				= false;

				for (int j = 0; j < randomizedBuffer.Count; j++)
				{
					int								difficulty			= randomizedBuffer[j].Difficulty;
					
					if (difficulty >= currentData.Difficulty_2.LowBound && difficulty <= currentData.Difficulty_2.HighBound)
					{
						returnBuffer.Add(randomizedBuffer[j]);
						randomizedBuffer.RemoveAt(j);
						foundAI			= true;
						break;
					}
				}

				if (!foundAI)
				{
					returnBuffer.Add(copyOfBuffer[0]);
					copyOfBuffer.RemoveAt(0);
				}

				foundAI				= false;

				for (int j = 0; j < randomizedBuffer.Count; j++)
				{
					int								difficulty			= randomizedBuffer[j].Difficulty;
					
					if (difficulty >= currentData.Difficulty_3.LowBound && difficulty <= currentData.Difficulty_3.HighBound)
					{
						returnBuffer.Add(randomizedBuffer[j]);
						randomizedBuffer.RemoveAt(j);
						foundAI			= true;
						break;
					}
				}

				if (!foundAI)
				{
					returnBuffer.Add(copyOfBuffer[0]);
					copyOfBuffer.RemoveAt(0);
				}

				foundAI				= false;

				for (int j = 0; j < randomizedBuffer.Count; j++)
				{
					int								difficulty			= randomizedBuffer[j].Difficulty;
					
					if (difficulty >= currentData.Difficulty_4.LowBound && difficulty <= currentData.Difficulty_4.HighBound)
					{
						returnBuffer.Add(randomizedBuffer[j]);
						randomizedBuffer.RemoveAt(j);
						foundAI			= true;
						break;
					}
				}

				if (!foundAI)
				{
					returnBuffer.Add(copyOfBuffer[0]);
					copyOfBuffer.RemoveAt(0);
				}

				// Only one row is used.
				break;
			}
		}

		return returnBuffer;
	}




}
