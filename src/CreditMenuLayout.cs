/*
 * Builds a vertical list of credit lines under CreditContainer, one per entry in NamesID, with
 * text looked up through GarageManager. Start subscribes to the language change event and builds
 * the list, each language change rebuilds it, and OnDestroy unsubscribes. Open recalculates the
 * scroll area's content extents after the base menu opens.
 */
using UnityEngine;

public class CreditMenuLayout : PosterMenu
{
    public GameObject CreditContainer;
    public GameObject CreditItemPrefab;

    [Range(0,1)]
    public float CellOffset;

    [SerializeField]
    ScrollArea scrollArea;

    [SerializeField]
    int[] NamesID;

	// Use this for initialization
    protected override void Start()
    {
        base.Start();   
        GarageManager.instance.LanguageChanged += instance_LanguageChanged;
        SetUpCreditsContainer();
	}

    void instance_LanguageChanged(object sender, System.EventArgs e)
    {
        SetUpCreditsContainer();
    }

    public override void Open()
    {
        base.Open();

        scrollArea.CalculateContentExtents();
    }

    void OnEnable()
    {
    }

    /// <summary>
    /// Item i sits at y = -(i + 1) * CellOffset; with CellOffset 0.1 the first is at -0.1 and the
    /// third at -0.3.
    /// </summary>
    void SetUpCreditsContainer()
    {
        ClearCreditsItems();


        for (int i = 0; i < NamesID.Length; i++)
        {
            GameObject creditItem = Instantiate(CreditItemPrefab) as GameObject;
            creditItem.transform.parent = CreditContainer.transform;
            creditItem.transform.localPosition = new Vector3(0,-(i + 1) * CellOffset,0);
            creditItem.transform.localRotation = Quaternion.identity;

            creditItem.transform.FindChild("Label").GetComponent<tk2dTextMesh>().text = GarageManager.instance.GetWordByID(NamesID[i]);

            // The label of the entry with ID 81 gets a negative x scale, mirroring it
            // horizontally, and Commit applies it.
            if (NamesID[i] == 81)
            {
                creditItem.transform.FindChild("Label").GetComponent<tk2dTextMesh>().scale = new Vector3(-0.23f, 0.23f, 0.23f);
                creditItem.transform.FindChild("Label").GetComponent<tk2dTextMesh>().Commit();
            }
            
        }
    }

    void ClearCreditsItems()
    {
        // Scrolls the container back to the top; Destroy is deferred to the end of the frame, so
        // old items still exist while the rebuild adds new ones.
        CreditContainer.transform.localPosition = new Vector3(CreditContainer.transform.localPosition.x, 0, CreditContainer.transform.localPosition.z);
        for (int i = CreditContainer.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(CreditContainer.transform.GetChild(i).gameObject);
        }
    }


    void OnDisable()
    {
    }

    void OnDestroy()
    {
        GarageManager.instance.LanguageChanged -= instance_LanguageChanged;

    }

	// Update is called once per frame
    protected override void Update()
    {
        base.Update();
	}
}
