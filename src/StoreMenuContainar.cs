/*
 * Holds the store popup: it instantiates item prefabs into a scrolling row, fades every sprite,
 * text and collider under it in and out, and toggles the side masks. Open and Close only set a
 * target alpha and switch the colliders; Update eases the current alpha toward that target with
 * SmoothDamp and applies it to the cached components. RefreshStoreComponents must run before the
 * fade or collider loops, because those loops walk its cached arrays. Creating items marks the
 * scroll extents dirty, and LateUpdate recalculates them once after the new children exist.
 */
using System;
using UnityEngine;

public class StoreMenuContainar : MonoBehaviour
{
    public tk2dSpriteCollectionData StoreSpriteCollection;

    public GameObject PurchasableTitle;
    public GameObject FreebiesTitle;
    public Transform ContentContainer;
    public float Xoffset;
    [HideInInspector]
    public string RewardedVideoTimer;
    public bool IsOpened { get; private set; }

    /// <summary>
    /// Local x of the first item; item i is placed at i * Xoffset + ElementShift.
    /// </summary>
    [SerializeField]
    private float ElementShift = 0.8f;
    [SerializeField]
    private float YlocalPosition = 0.2f;
    [Range(0, 1)]
    public float BackGroundAlphaWhenOpen;
    public float tabHighightAlpha;

    public tk2dUIItem BackGround;
    public tk2dUIItem RestoreButton;
    public GameObject NotificationIcon;

    [SerializeField]
    tk2dUIMask LeftMask;
    [SerializeField]
    tk2dUIMask RightMask;

    private ScrollArea StoreScrollArea;
    tk2dBaseSprite[] StoreMenuSprites;
    tk2dTextMesh[] StoreMenuTextmeshes;
    BoxCollider[] StoreMenuCollider;

    private float currentAlpha;
    /// <summary>
    /// Approximate time in seconds that SmoothDamp takes to reach the target alpha.
    /// </summary>
    private float smoothtime = 0.1f;
    private float targetAlpha;
    private float Velocity;
    float initialContentContainerXPosition = 0.23f;

    /// <summary>
    /// Set when items are rebuilt, so the extents are recalculated in LateUpdate after that frame's
    /// changes.
    /// </summary>
    private bool isDirty = false;

    private void Awake()
    {
        CreateStoreMenu(GarageManager.instance.StoreAsset.PurchasableTab.ItemsFormation);
        // Takes the first ScrollArea under the store, including inactive ones; this throws if
        // there is none.
        StoreScrollArea = GetComponentsInChildren<ScrollArea>(true)[0];

        RestoreButton.OnClick += RestoreButton_OnClick;

        // The notification icon stays shown until the watch-video flag is saved as 1.
        ShowNotificationIcon(!Convert.ToBoolean(EncryptedPlayerPrefs.GetInt("Store_NitroWatchVideo", 0)));
        // Starts hidden at full transparency with colliders off, skipping the fade.
        Close (true);
    }

    void OnEnable()
    {
        BackGround.OnClick += BackGround_OnClick;
        GarageManager.instance.LanguageChanged += instance_LanguageChanged;
    }

    void OnDisable()
    {

        BackGround.OnClick -= BackGround_OnClick;
        RestoreButton.OnClick -= RestoreButton_OnClick;
        GarageManager.instance.LanguageChanged -= instance_LanguageChanged;

    }

    void RestoreButton_OnClick()
    {
        SmartIAP.Instance().RestoreCompletedTransactions();
    }

    void instance_LanguageChanged(object sender, EventArgs e)
    {
    }

    void BackGround_OnClick()
    {
        GarageManager.instance.ShowStorePopUp(false);
    }

    public void ShowNotificationIcon(bool shown)
    {
        this.NotificationIcon.SetActive(shown);
    }
    public void CreateStoreMenu(GameObject[] ItemTemplate)
    {
        ClearExistingItems();

        for (int i = 0; i < ItemTemplate.Length; i++)
        {
            // The template is deactivated before cloning, so the copy's OnEnable runs only after
            // StoreMenu is assigned; for example, with Xoffset 1 and the default shift 0.8, the
            // third item sits at x 2.8.
            ItemTemplate[i].SetActive(false);
            GameObject Item = Instantiate(ItemTemplate[i]) as GameObject;
            Item.transform.parent = ContentContainer;
            Item.transform.localPosition = new Vector3(i * Xoffset + ElementShift, YlocalPosition, 0);
            Item.GetComponent<BaseStoreItem>().StoreMenu = this;
            Item.SetActive(true);
        }
        isDirty = true;
    }

    void LateUpdate()
    {
        if (isDirty)
        {
            CalculateScrollAreaLength();
            isDirty = false;
        }
    }

    public void RefreshStoreComponents()
    {
        StoreMenuSprites = GetComponentsInChildren<tk2dBaseSprite>(true);
        StoreMenuTextmeshes = GetComponentsInChildren<tk2dTextMesh>(true);
        StoreMenuCollider = GetComponentsInChildren<BoxCollider>(true);
    }

    private void CalculateScrollAreaLength()
    {
        if (StoreScrollArea != null)
        {
            StoreScrollArea.CalculateContentExtents();
        }
    }

    public void ClearExistingItems()
    {
        // Iterates from the last child down because each immediate destroy shrinks the child list.
        int ChildCount = ContentContainer.transform.childCount;
        for (int i = ChildCount - 1; i >= 0; i--)
        {
            DestroyImmediate(ContentContainer.transform.GetChild(i).gameObject);
        }
    }

    internal void Open()
    {
        this.PurchasableTitle.SetActive(true);
        this.FreebiesTitle.SetActive(false);

        CreateStoreMenu(GarageManager.instance.StoreAsset.PurchasableTab.ItemsFormation);
        RefreshStoreComponents();
        gameObject.SetActive(true); //must be active to be able for the new get components to work properly 
        ActiveColliders(true);
        LeftMask.gameObject.SetActive(true);
        RightMask.gameObject.SetActive(true);
        // The actual fade happens in Update.
        targetAlpha = BackGroundAlphaWhenOpen;
        IsOpened = true;
    }

    internal void Close(bool immediate =  false)
    {
        this.RefreshStoreComponents();
        targetAlpha = 0f;
        ActiveColliders(false);
        // An immediate close snaps the alpha and resets the damping velocity, so no leftover
        // motion reappears.
        if (immediate)
        {
            currentAlpha = targetAlpha;
            Velocity = 0f;
            setMenuTransparency(currentAlpha);
        }
        IsOpened = false;
    }

    void DeactiveMasks()
    {
        LeftMask.gameObject.SetActive(false);
        RightMask.gameObject.SetActive(false);
    }

    void Update()
    {

        currentAlpha = Mathf.SmoothDamp(currentAlpha, targetAlpha, ref Velocity, smoothtime);
        setMenuTransparency(currentAlpha);
        // The masks are hidden only once a closing fade has dropped below 0.1; Open turns them
        // back on.
        if (currentAlpha < 0.1f && targetAlpha == 0f && LeftMask.gameObject.activeSelf)
        {
            DeactiveMasks();
        }


    }

    void setMenuTransparency(float currentAlpha)
    {
        for (int i = 0; i < StoreMenuSprites.Length; i++)
        {
            StoreMenuSprites[i].color = new Color(StoreMenuSprites[i].color.r, StoreMenuSprites[i].color.g, StoreMenuSprites[i].color.b, currentAlpha);
        }

        for (int i = 0; i < StoreMenuTextmeshes.Length; i++)
        {
            StoreMenuTextmeshes[i].color = new Color(StoreMenuTextmeshes[i].color.r, StoreMenuTextmeshes[i].color.g, StoreMenuTextmeshes[i].color.b, currentAlpha);
            // Gradient text has a second color, and its alpha must follow too or it would keep its
            // old alpha.
            if (StoreMenuTextmeshes[i].useGradient)
            {
                StoreMenuTextmeshes[i].color2 = new Color(StoreMenuTextmeshes[i].color2.r, StoreMenuTextmeshes[i].color2.g, StoreMenuTextmeshes[i].color2.b, currentAlpha);
            }


        }
    }

    void ActiveColliders(bool IsActive)
    {
        // Covers every BoxCollider under the store, including each item's button.
        for (int i = 0; i < StoreMenuCollider.Length; i++)
        {
            StoreMenuCollider[i].enabled = IsActive;
        }
    }
}
