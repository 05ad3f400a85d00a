/*
 * Slides the upper and lower bar items in and out with iTween. Start records each item's local
 * position, so the Show methods must not run before Start; showing tweens y back to the recorded
 * value, and hiding moves it 2 units past it, over Time seconds. The show and hide flags act as
 * one-shot triggers checked each Update.
 */
using UnityEngine;

public class UIManager : MonoBehaviour {

    public GameObject[] UpperBarItems;
    public GameObject[] LowerBarItems;
    

    
    
    Vector3[] UpperBarItemsOriginalPosition;
    Vector3[] LowerBarItemsOriginalPosition;
    

	// Use this for initialization
	void Start () {
        UpperBarItemsOriginalPosition = new Vector3[UpperBarItems.Length];
        LowerBarItemsOriginalPosition = new Vector3[LowerBarItems.Length];

        for (int i = 0; i < UpperBarItems.Length; i++)
        {
            UpperBarItemsOriginalPosition[i] = UpperBarItems[i].transform.localPosition;
        }

        for (int i = 0; i < LowerBarItems.Length; i++)
        {
            LowerBarItemsOriginalPosition[i] = LowerBarItems[i].transform.localPosition;
        }
	}

        public float Time = 0.7f;

        public void ShowUpperBar(bool Shown)
        {

            if (Shown)
            {
                for (int i = 0; i < UpperBarItems.Length; i++)
                {
                    iTween.MoveTo(UpperBarItems[i], iTween.Hash("y", UpperBarItemsOriginalPosition[i].y, "islocal", true, "time", Time, "easetype", iTween.EaseType.easeOutCubic));
                }

            }
            else
            {
                for (int i = 0; i < UpperBarItems.Length; i++)
                {
                    // Hidden upper items sit 2 units above their recorded position; for example,
                    // an item recorded at y 4.5 tweens to 6.5.
                    iTween.MoveTo(UpperBarItems[i], iTween.Hash("y", UpperBarItemsOriginalPosition[i].y + 2, "islocal", true, "time", Time, "easetype", iTween.EaseType.easeInCubic));
                }

            }

        }
        public void ShowLowerBar(bool Shown)
        {
            // While the store menu is open the lower bar is always hidden, even when showing is
            // requested.
            if (Shown && ! GarageManager.instance.IsStoreMenuOpened)
            {
                for (int i = 0; i < LowerBarItems.Length; i++)
                {
                    iTween.MoveTo(LowerBarItems[i], iTween.Hash("y", LowerBarItemsOriginalPosition[i].y , "islocal", true, "time", Time, "easetype", iTween.EaseType.easeOutCubic));
                }

            }
            else
            {
                for (int i = 0; i < LowerBarItems.Length; i++)
                {
                    // Lower items hide 2 units below their recorded position, the opposite
                    // direction from the upper bar.
                    iTween.MoveTo(LowerBarItems[i], iTween.Hash("y", LowerBarItemsOriginalPosition[i].y - 2, "islocal", true, "time", Time, "easetype", iTween.EaseType.easeInCubic));
                }
            }
        }


        public bool show = false;
        public bool hide = false;
	void Update () {
        // Each flag is cleared before acting, so setting it, for example from the inspector,
        // triggers exactly one show or hide.
        if(show)
        {
            show = false;
            ShowUpperBar(true);
            ShowLowerBar(true);
        }
        if (hide)
        {
            hide = false;
            ShowUpperBar(false);
            ShowLowerBar(false);
        }


    }





	
}
