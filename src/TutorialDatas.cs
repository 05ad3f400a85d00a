/*
 * Loads the tutorial message asset once from Resources and caches it; HelperMessages pairs a state
 * with message text and an index.
 */
using System;
using UnityEngine;

public class TutorialMessages : ScriptableObject
{
	static TutorialMessages instance;
	
	public TutorialInstruction [] TutorialInstructions;
	
	public static TutorialMessages Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.Load("CustomAssets/TutorialMessages") as TutorialMessages;
			}
			return instance;
		}
	}
}

[Serializable]
public class HelperMessages
{
	public NPCHelperMsgState StateMessage;
	public string Message;
	public int MsgIndex;
}
