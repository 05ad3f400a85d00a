/*
 * Shows a helper message window with localized text, chosen either by MetaGame's helper state or
 * at random. Clicking the mask deactivates this object. OnDisable then clears IsWindowOpened and
 * drops the click handler, which OnEnable adds again on the next show.
 */
using UnityEngine;

public class NPCMsgManager : MonoBehaviour {

	public NPCHelperMessages NPCHelperMsgAsset;
	
	public tk2dTextMesh MessegeText;
	public tk2dUIItem mask;

    public bool IsWindowOpened { get; private set; }
    
    void OnEnable()
    {
        mask.OnClick += CloseWindow;
    }

    void Start()
    {
        IsWindowOpened = false;
    }

    void OnDisable()
    {
        IsWindowOpened = false;
        mask.OnClick -= CloseWindow;
    }
    void CloseWindow()
    {
        gameObject.SetActive(false);
    }

    public void ShowNPCMessege()
    {
        IsWindowOpened = true;
        // Each listed state is passed unchanged to the overload below.
        switch (MetaGame.instance.NPChelperState)
        {
            case NPCHelperMsgState.gameStarted:  
                ShowNPCMessege(NPCHelperMsgState.gameStarted);
                break;
            case NPCHelperMsgState.FirstRaceCompleted:
                ShowNPCMessege(NPCHelperMsgState.FirstRaceCompleted);
                break;
            case NPCHelperMsgState.SecondRaceCompleted:
                ShowNPCMessege(NPCHelperMsgState.SecondRaceCompleted);
                break;
            case NPCHelperMsgState.OutOfFuel:
                ShowNPCMessege(NPCHelperMsgState.OutOfFuel);
                break;
            case NPCHelperMsgState.UnlockLambo:
                ShowNPCMessege(NPCHelperMsgState.UnlockLambo);
                break;
            case NPCHelperMsgState.UnlockMuscleCar:
                ShowNPCMessege(NPCHelperMsgState.UnlockMuscleCar);
                break;
            case NPCHelperMsgState.UnlockTruck:
                ShowNPCMessege(NPCHelperMsgState.UnlockTruck);
                break;
            case NPCHelperMsgState.UnlockWheele:
                ShowNPCMessege(NPCHelperMsgState.UnlockWheele);
                break;
        }
    }

	public void  ShowNPCMessege(NPCHelperMsgState MsgState)
	{
        IsWindowOpened = true;
        gameObject.SetActive(true);

		// Every entry for the state is applied in turn, so with duplicates the last one's text
		// stays.
		for(int i=0; i<NPCHelperMsgAsset.HelperMessages.Length; i++)
		{
			if(NPCHelperMsgAsset.HelperMessages[i].StateMessage == MsgState)
			{
				// Text is looked up by message index through GarageManager; for Arabic its lines
				// are then flipped in place.
				MessegeText.text =GarageManager.instance.GetWordByID(NPCHelperMsgAsset.HelperMessages[i].MsgIndex);	
				if(MetaGame.instance.LanguageSelected == (int)eLanguages.Arabic)
				{
					GameTools.FlipLines(MessegeText, MessegeText.text);
				}

			}
		}
	}

    public void showRandomMessege()
    {
        IsWindowOpened = true;
        gameObject.SetActive(true);
        // The integer overload excludes the upper bound, so any index from 0 to Length minus 1 can
        // be picked.
        int tempIndex = Random.Range(0, NPCHelperMsgAsset.RandomMessages.Length);
        MessegeText.text = GarageManager.instance.GetWordByID(NPCHelperMsgAsset.RandomMessages[tempIndex]);
        if (MetaGame.instance.LanguageSelected == (int)eLanguages.Arabic)
        {
            GameTools.FlipLines(MessegeText, MessegeText.text);
        }

    }
}
