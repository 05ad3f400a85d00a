/*
 * A row in a customisation tier list: it places lock, check and text for the selected language,
 * shows the tier label, and keeps the lock in step with ownership of the linked car component.
 * Callers set the tier with SetTierIndex and the component with LinkToCarComponent. Each frame
 * Update checks ownership for that component and tierIndex; when it is not owned, the lock shows
 * and the row is deselected. HighlightItem and SelectItem toggle the border and the check.
 */
using UnityEngine;

public class CustomizationMenuItem : TouchHandler 
{

    int tierIndex;
    CarComponents linkedComponent;

    [SerializeField]
	GameObject LockObject;
    [SerializeField]
    GameObject TextMesh;
    [SerializeField]
    GameObject CheckObject;
    [SerializeField]
    GameObject Border;
	bool isHighlighted;
    bool isSelected;
	
	// Use this for initialization
	void Start ()
	{
        // For Arabic the lock and check sit on the right and the text moves left; for other
        // languages the layout is mirrored.
        if ( MetaGame.instance.LanguageSelected == (int)User.Languages.Arabic )
        {
            if (LockObject != null)
            {
                LockObject.transform.localPosition = new Vector3(0.6f, LockObject.transform.localPosition.y, LockObject.transform.localPosition.z);
            }

            if (CheckObject != null)
            {
                CheckObject.transform.localPosition = new Vector3(0.6f, CheckObject.transform.localPosition.y, CheckObject.transform.localPosition.z);
            }

            TextMesh.transform.localPosition = new Vector3(-0.25f, TextMesh.transform.localPosition.y, TextMesh.transform.localPosition.z);

        }
        else
        {
            if (LockObject != null)
            {
                LockObject.transform.localPosition = new Vector3(-0.6f, LockObject.transform.localPosition.y, LockObject.transform.localPosition.z);
            }

            if (CheckObject != null)
            {
                CheckObject.transform.localPosition = new Vector3(-0.6f, CheckObject.transform.localPosition.y, CheckObject.transform.localPosition.z);
            }

            TextMesh.transform.localPosition = new Vector3(0.13f, TextMesh.transform.localPosition.y, TextMesh.transform.localPosition.z);
        }
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		CheckComponentPossession();
	}
	
	/// <summary>
	/// Claims touches only from the manager named "InGameHud"; any other manager gets false.
	/// </summary>
	public override bool OnTouch (string whichManager, TouchObject touch)
	{
        if (whichManager == "InGameHud")
		{
            if (touch.Phase == "Ended")
			{
			}
            return true;
		}
		
		return false;
    }
	
	public void SetTierIndex(int index)
	{
        tierIndex = index;
		// Includes inactive children; the first text mesh gets the word with the tier number,
		// one-based, so index 0 shows as 1.
		tk2dTextMesh[] texts = GetComponentsInChildren<tk2dTextMesh>(true);
		if(texts != null && texts[0]!=null)
		{
			texts[0].text = GameTools.FlipIfArabic( GarageManager.instance.GetWordByID(54),  " - ", (tierIndex + 1).ToString() );
		}
	}
	
	public void HighlightItem(bool highlight)
	{
        Border.SetActive(highlight);
		isHighlighted = highlight;
	}
    public void SelectItem(bool select)
    {
        CheckObject.SetActive(select);
		isSelected = select;
    }
	
	public void LinkToCarComponent(GC_Component whichComponent)
	{
        linkedComponent = GameTools.GC_ComponentToCarComponents(whichComponent);
        CheckComponentPossession();
	}
    void ShowLock(bool show)
    {
        if (LockObject != null)
        {
            LockObject.SetActive(show);
        }
    }
    /// <summary>
    /// A tier that is not owned forces deselection, so the check disappears as well as the lock
    /// showing.
    /// </summary>
    void CheckComponentPossession()
    {
        if (GarageManager.instance.GarageCarAsset.Owned.IsOwned(linkedComponent, tierIndex))
        {
            ShowLock(false);
        }
        else
        {
            ShowLock(true);
            SelectItem(false);
        }
    }
}
