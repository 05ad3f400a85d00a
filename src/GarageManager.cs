/*
 * Coordinates the garage scene through a static instance. It provides language-aware text lookup,
 * ownership and car-swap helpers, popup flags and back-button motion. A camera move drives it
 * through CameraRelocationStart: each destination switches UI panels and sets target intensities
 * for four light groups, and Update then eases every Light toward those targets each frame. At
 * startup the saved meta stash is applied after 2 seconds, and a helper NPC message is chosen once
 * the daily reward menu has closed. The window flags are shared state that the Show* methods read
 * to decide whether the back button hides.
 */
using ArabicSupport;
using System;
using System.Collections;
using System.Resources;

using UnityEngine;
using System.Collections.Generic;
public class GarageManager : MonoBehaviour
{
    public static GarageManager instance;

    public tk2dCamera UICamera;

    public GarageCarComponents GarageCarAsset;

    public StoreAssetClasses.StoreAssetData StoreAsset;

    public LanguageData languageData;

    public StoreMenuContainar StorePopUp;

    public MenuPrefabs MenuPrefabsAsset;

    public CarComponentsManager CarHolderManager;

    public CarCustomizationManager CarCustomizationManager;

    public GarageTutorialManager TutorialManager;

    public ShoppingCartManager BuyButton;

    public shopWindowCreater shopwindowCreater;

    public GameObject TouchCollidersGroup;

    public Light[] CarSpots;

    public Light[] TableSpots;

    public Light[] WallSpots;

    public Light[] DoorSpots;

    public CameraRelocator CameraRelocator;

    [HideInInspector]
    public PosterMenu CurrentPosterMenu;

    [HideInInspector]
    public int Difficulty = 1;

    [SerializeField]
    private GameObject BackButton;

    [SerializeField]
    public CarSelector carSelector;

    public BuyFuelWindow BuyFuelWindow;

    public MessegeWindow MessegeWindow;

    public MessegeWindow RaceConfirmationWindow;

    public AdsManager AdsManager;

    public ExtrasTagManager ExtrasTagManager;

    public ExperienceBar ExperienceBar;

    public MapSelector MapSelector;

    public Fuel Fuel;

    public Material HighlightMaterial;

    public DailyReward DailyReward;

    public NPCMsgManager NPCHelperMsg;

    public GarageLocLabels LocationsLabels;

    public FacebookReward FacebookReward;

    public UIManager UIManager;

    /// <summary>
    /// Target intensities from 0 to 1 for the car, table, wall and door light groups; Awake sets
    /// all four to 1, and SetLightIntensity or CameraRelocationStart change them.
    /// </summary>
    [Range(0.0f, 1.0f)]
    private float carLight;

    [Range(0.0f, 1.0f)]
    private float tableLight;

    [Range(0.0f, 1.0f)]
    private float wallLight;

    [Range(0.0f, 1.0f)]
    private float doorLight;

    public event EventHandler LanguageChanged;

    [HideInInspector]
    public FontSwitcher FontSwitcher;

    /// <summary>
    /// OnEnable subscribes OnItemOwnedChanged, so while the component is enabled
    /// SetComponentPossesion always has at least that subscriber to call.
    /// </summary>
    public GarageManager.ItemOwnedChanged_Del ItemOwnedChangedHandler;

    public bool IsBuyFuelWindowOpened { get; private set; }

    public bool IsMessegeWindowOpened { get; private set; }

    public bool IsRaceConfirmationOpened { get; private set; }

    public GarageCar CurrentCar { get; private set; }

    public CameraLocations CurrentLocation { get; private set; }

    public bool CameraTransiting { get; private set; }

    public bool IsStoreMenuOpened { get; private set; }

    /// <summary>
    /// Local position captured in Awake; ShowBackButton moves the button between -y (shown) and +y
    /// (hidden) of this value.
    /// </summary>
    private Vector3 backBTNOriginalPosition;

    /// <summary>
    /// True while the store popup is open; it keeps the back button visible when the camera arrives
    /// at the Garage.
    /// </summary>
    private bool ForceBack = false;

    private void Awake()
    {
        instance = this;
        // The car asset is initialised only in a player build, not when running in the editor.
        if (!Application.isEditor && Application.isPlaying)
        {
            GarageCarAsset.Initialize();
        }

        backBTNOriginalPosition = BackButton.transform.localPosition;

        carLight = tableLight = wallLight = doorLight = 1.0f;

        // If no car is set yet, the first GarageCar found under CarHolderManager becomes the
        // current car.
        if (this.CarHolderManager != null && this.CurrentCar == null)
        {
            CurrentCar = CarHolderManager.GetComponentInChildren<GarageCar>();
        }
        this.FontSwitcher = GetComponent<FontSwitcher>();
        
        MetaGame.instance.LoadStashFromPersistent();
        // The stash loaded above is applied 2 seconds later by name through EmptyMetaStash.
        this.Invoke("EmptyMetaStash", 2.0f);

        // A remaining time of zero or less means the reward is ready, so the store shows its
        // notification icon.
        if (MetaGame.instance.RemainingTimeToUnlockReward <= 0)
        {
            this.StorePopUp.ShowNotificationIcon(true);
        }
    }

    void OnEnable()
    {
        this.ItemOwnedChangedHandler += this.OnItemOwnedChanged;
    }

    void OnDisable()
    {
        this.ItemOwnedChangedHandler -= this.OnItemOwnedChanged;
    }

    void OnItemOwnedChanged(CarComponents component, int index, bool newOwned)
    {
        
    }

    IEnumerator NPC_Coroutine()
    {
        // Checks once per frame end until the daily reward menu closes, so the NPC message never
        // appears over it.
        while (this.DailyReward.IsMenuOpened)
        {
            yield return new WaitForEndOfFrame();
        }
        NPCMessege();
    }

    void Start()
    {
        this.carSelector.ShowCarSelector(false, true);

        // Startup timing: the NPC coroutine starts after 2 s, and the daily reward availability
        // check runs on DailyReward by name after 0.5 s.
        Invoke("StartDelayedCoroutine", 2f);
        this.DailyReward.Invoke("DialyRewardAvailability", 0.5f);

        if (!Application.isEditor && Application.isPlaying)
        {
            GarageCarAsset.Initialize();
        }
    }


    void EmptyMetaStash()
    {
        MetaGame.instance.ApplyStash();
        // Sends the level and coin totals to analytics after the stash has been applied, so the
        // reported values include it.
        GA.API.Design.NewEvent("Player:Info:Level", MetaGame.instance.Level);
        GA.API.Design.NewEvent("Player:Info:SilverCoins", MetaGame.instance.Silvers);
        GA.API.Design.NewEvent("Player:Info:GoldCoins", MetaGame.instance.Golds);
    }

    /// <summary>
    /// Arabic text is passed through ArabicFixer.Fix with both flags false; any other selected
    /// language returns the English text.
    /// </summary>
    public string GetWordByID(int ID)
    {

        if (MetaGame.instance.LanguageSelected == (int)User.Languages.Arabic)
        {
            return ArabicFixer.Fix(languageData.GetTextForID(ID, User.Languages.Arabic), false, false);
        }

        return languageData.GetTextForID(ID, User.Languages.English);
    }

    public void ChangeLanguage()
    {
        if (this.LanguageChanged != null)
        {
            // Listeners get null event args and are expected to read the new language from
            // MetaGame; the analytics event name ends with the language number.
            this.LanguageChanged(this, null);
        }

        GA.API.Design.NewEvent("Player:Option:Language:" + MetaGame.instance.LanguageSelected);
    }

    void StartDelayedCoroutine()
    {
        StartCoroutine("NPC_Coroutine");
    }

    void NPCMessege()
    {
        // Nothing is shown while the store is open. A player with at most 2 completed races and
        // not all five bodies owned gets a scripted message: first play gives gameStarted and
        // clears FirstPlayGame, 1 race gives FirstRaceCompleted, and 2 races gives
        // SecondRaceCompleted. A player with 0 races who is not on first play sees none. Anyone
        // else rolls Random.Range(1, 100), which gives 1 to 99, and values 1 to 19 show a random
        // message. The fuel check runs separately afterwards.
        if (!IsStoreMenuOpened)
        {
            if (MetaGame.instance.CompletedRacesCount <= 2 && !IsCarsComponentUnlocked())
            {
                if (MetaGame.instance.FirstPlayGame)
                {
                    MetaGame.instance.NPChelperState = NPCHelperMsgState.gameStarted;
                    MetaGame.instance.FirstPlayGame = false;
                    NPCHelperMsg.ShowNPCMessege();
                }
                else if (MetaGame.instance.CompletedRacesCount == 1)
                {
                    MetaGame.instance.NPChelperState = NPCHelperMsgState.FirstRaceCompleted;
                    NPCHelperMsg.ShowNPCMessege();
                }
                else if (MetaGame.instance.CompletedRacesCount == 2)
                {
                    MetaGame.instance.NPChelperState = NPCHelperMsgState.SecondRaceCompleted;
                    NPCHelperMsg.ShowNPCMessege();
                }
            }
            else if (UnityEngine.Random.Range(1, 100) < 20)
            {
                NPCHelperMsg.showRandomMessege();
            }

            if (MetaGame.instance.Fuel == 0)
            {
                MetaGame.instance.NPChelperState = NPCHelperMsgState.OutOfFuel;
                NPCHelperMsg.ShowNPCMessege();
            }
        }
    }

    public void SetLightIntensity(int whichLight, float intensity)
    {
        // Indices 0 to 3 map to the car, table, wall and door groups; any other value is ignored.
        switch (whichLight)
        {
            case 0:
                carLight = intensity;
                break;
            case 1:
                tableLight = intensity;
                break;
            case 2:
                wallLight = intensity;
                break;
            case 3:
                doorLight = intensity;
                break;
        }
    }

    /// <summary>
    /// SmoothDamp velocity for each light group, kept across frames.
    /// </summary>
    float[] vel = new float[4];
    void Update()
    {
        UpdateLightsIntensity();

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape forces a back step and then asks a yes/no question using word 100; answering
            // yes quits the application.
            this.BackButton.GetComponent<BackButtonTouchHandler>().Back(true);
            this.MessegeWindow.ShowYesNoMessege(
                GetWordByID(100),
                CurrencyType.none,
                0,
                delegate() { Application.Quit(); },
                null);
        }

    }

    private void UpdateLightsIntensity()
    {
        float vel0 = 0;
        float vel1 = 0;
        float vel2 = 0;
        float vel3 = 0;

        // Every light in a group starts from the group's stored velocity, and the last light's
        // updated velocity is written back; with a 0.5 s smooth time the intensities ease toward
        // the targets. An empty group writes 0 back.
        for (int i = 0; i < CarSpots.Length; ++i)
        {
            vel0 = this.vel[0];
            CarSpots[i].intensity = Mathf.SmoothDamp(CarSpots[i].intensity, carLight, ref vel0, 0.5f);
        }
        this.vel[0] = vel0;

        for (int i = 0; i < TableSpots.Length; ++i)
        {
            vel1 = this.vel[1];
            TableSpots[i].intensity = Mathf.SmoothDamp(TableSpots[i].intensity, tableLight, ref vel1, 0.5f);
        }
        this.vel[1] = vel1;

        for (int i = 0; i < WallSpots.Length; ++i)
        {
            vel2 = this.vel[2];
            WallSpots[i].intensity = Mathf.SmoothDamp(WallSpots[i].intensity, wallLight, ref vel2, 0.5f);
        }
        this.vel[2] = vel2;

        for (int i = 0; i < DoorSpots.Length; ++i)
        {
            vel3 = this.vel[3];
            DoorSpots[i].intensity = Mathf.SmoothDamp(DoorSpots[i].intensity, doorLight, ref vel3, 0.5f);
        }
        this.vel[3] = vel3;
    }

    /// <summary>
    /// Runs in the editor when values change, filling CurrentCar the same way as Awake.
    /// </summary>
    void OnValidate()
    {
        if (this.CarHolderManager != null && this.CurrentCar == null)
        {
            CurrentCar = CarHolderManager.GetComponentInChildren<GarageCar>();
        }
    }

    /// <summary>
    /// Car body types 1 to 4 give "Player:Buy:Car2" to "Car5", and any other body type leaves
    /// "Player:Buy:". Other components append the enum name and a tier numbered from 1, e.g. type 2
    /// gives ":tier3".
    /// </summary>
    public void OnUnlockCarComponent(CarComponents comp, int compType)
    {
        string eventName = "Player:Buy:";
        switch (comp)
        {
            case CarComponents.Carbody:
                {
                    switch (compType)
                    {
                        case 1:
                            eventName += "Car2";
                            break;
                        case 2:
                            eventName += "Car3";
                            break;
                        case 3:
                            eventName += "Car4";
                            break;
                        case 4:
                            eventName += "Car5";
                            break;
                    }
                }
                break;
            default:
                {
                    eventName += comp.ToString() + ":tier" + (compType + 1).ToString();
                }
                break;
        }

        GA.API.Design.NewEvent(eventName);
    }

    public void OnGainLevel(int level)
    {
        // Compares the level with the requirements of body types 1 to 4 in order, so only the
        // first match shows a message; type 0 is not checked.
        if (level == GarageCarAsset.Bodies.Types[1].LevelRequirement)
        {
            MetaGame.instance.NPChelperState = NPCHelperMsgState.UnlockMuscleCar;
            NPCHelperMsg.ShowNPCMessege();
        }
        else if (level == GarageCarAsset.Bodies.Types[2].LevelRequirement)
        {
            MetaGame.instance.NPChelperState = NPCHelperMsgState.UnlockTruck;
            NPCHelperMsg.ShowNPCMessege();
        }
        else if (level == GarageCarAsset.Bodies.Types[3].LevelRequirement)
        {
            MetaGame.instance.NPChelperState = NPCHelperMsgState.UnlockLambo;
            NPCHelperMsg.ShowNPCMessege();
        }
        else if (level == GarageCarAsset.Bodies.Types[4].LevelRequirement)
        {
            MetaGame.instance.NPChelperState = NPCHelperMsgState.UnlockWheele;
            NPCHelperMsg.ShowNPCMessege();
        }
    }

    public bool IsCarsComponentUnlocked()
    {
        // True only when body types 0 to 4 are all owned.
        if (IsCarComponentOwned(CarComponents.Carbody, 0) && IsCarComponentOwned(CarComponents.Carbody, 1) && IsCarComponentOwned(CarComponents.Carbody, 2)
            && IsCarComponentOwned(CarComponents.Carbody, 3) && IsCarComponentOwned(CarComponents.Carbody, 4))
        {
            return true;
        }

        return false;
    }

    public void SetNewCar(GarageCar newCar, bool bDestroyCurrentCar = false)
    {
        // When asked, the old car's tweens are stopped before it is destroyed.
        if (bDestroyCurrentCar)
        {
            iTween.Stop(CurrentCar.gameObject);
            Destroy(CurrentCar.gameObject);
        }

        CurrentCar = newCar;

        // The new car takes the texture and part indices currently held by CarHolderManager, and
        // UpdateCarComponents then applies them.
        newCar.Body.Texture = CarHolderManager.bodyTextureIndex;
        newCar.Glove.Type = CarHolderManager.front_gloveIndex;
        newCar.Skid.Type = CarHolderManager.skidIndex;
        newCar.HiddenLight.Type = CarHolderManager.hiddenLightIndex;
        newCar.TCore.Type = CarHolderManager.tCoreIndex;

        newCar.UpdateCarComponents();
    }

    public bool IsCarComponentOwned(CarComponents comp, int index)
    {
        return GarageCarAsset.Owned.IsOwned(comp, index);
    }

    public void SetComponentPossesion(CarComponents comp, int index, bool isPossessed)
    {
        // Ownership is written to the asset first, then subscribers are told the new state.
        GarageCarAsset.Owned.SetComponentPossesion(comp, index, isPossessed);
        this.ItemOwnedChangedHandler(comp, index, isPossessed);
    }

    public void Back(bool forceBack = false)
    {
        BackButton.GetComponent<BackButtonTouchHandler>().Back(forceBack);
    }

    public void ShowBackButton(bool show)
    {
        if (show)
        {
            // Shown is the mirror of the original y, e.g. an original y of 300 gives -300 when
            // shown and 300 when hidden; the collider is switched with it so a hidden button
            // cannot be touched.
            iTween.MoveTo(BackButton, iTween.Hash("y", -backBTNOriginalPosition.y, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutCubic));
            this.BackButton.collider.enabled = true;
        }
        else
        {
            iTween.MoveTo(BackButton, iTween.Hash("y", backBTNOriginalPosition.y, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeInCubic));
            this.BackButton.collider.enabled = false;
        }
    }

    public void ShowRaceConfirmation(bool show)
    {
        if (show)
        {
            IsRaceConfirmationOpened = true;
        }
        else
        {
            IsRaceConfirmationOpened = false;
        }
        // The flag and the window's active state are set from the same value, so they stay in
        // step.
        this.RaceConfirmationWindow.gameObject.SetActive(show);
    }

    public void ShowStorePopUp(bool show)
    {
        if(show)
        {
            // ForceBack is set before the forced back step so the button stays shown while the
            // store is open.
            this.ForceBack = true;
            this.BackButton.GetComponent<BackButtonTouchHandler>().Back(true);
            ShowBackButton(true);
            this.StorePopUp.Open();
            this.UIManager.ShowLowerBar(false);
            this.IsStoreMenuOpened = true;
        }
        else
        {
            this.ForceBack = false;
            // When the store closes, the back button hides only if the camera is at the Garage.
            if (CurrentLocation == CameraLocations.Garage)
            {
                ShowBackButton(false);
            }

            this.StorePopUp.Close(false);
            this.IsStoreMenuOpened = false;
            this.UIManager.ShowLowerBar(true);
        }
    }

    public void ShowMessegeWindow(bool show)
    {
        if (show)
        {
            ShowBackButton(true);
        }
        else if (CurrentLocation == CameraLocations.Garage && !IsBuyFuelWindowOpened)
        {
            // The back button hides only at the Garage and only if the fuel window is not also
            // open.
            ShowBackButton(false);
        }

        IsMessegeWindowOpened = show;
        this.MessegeWindow.gameObject.SetActive(show);
    }

    public void ShowBuyFuelWindow(bool show)
    {
        if (show)
        {
            ShowBackButton(true);
        }
        else if (CurrentLocation == CameraLocations.Garage)
        {
            // Unlike the message window case, this does not check whether the message window is
            // still open.
            ShowBackButton(false);
        }

        IsBuyFuelWindowOpened = show;
        this.BuyFuelWindow.gameObject.SetActive(show);
    }

    public void CameraRelocationStart(CameraLocations oldLoc, CameraLocations newLoc)
    {
        // The location and the transiting flag are set at the start of a move; CameraRelocationEnd
        // clears the flag.
        CurrentLocation = newLoc;
        CameraTransiting = true;

        switch (newLoc)
        {
            case CameraLocations.Car:
                {
                    this.carSelector.ShowCarSelector(true);
                    this.UIManager.ShowLowerBar(false);
                    instance.CarCustomizationManager.ShowCustomizationWindow();

                    this.TouchCollidersGroup.SetActive(false);

                    // Each special destination lights only its own group: Car uses the car lights,
                    // Door the door lights, Options the table lights and Stats the wall lights.
                    this.carLight = 1.0f;
                    this.tableLight = 0.0f;
                    this.wallLight = 0.0f;
                    this.doorLight = 0.0f;
                }
                break;
            case CameraLocations.Door:
                {
                    this.TouchCollidersGroup.SetActive(false);
                    this.MapSelector.ShowDoorMaps(true);
                    instance.CarCustomizationManager.HideCustomizationWindow();

                    this.carLight = 0.0f;
                    this.tableLight = 0.0f;
                    this.wallLight = 0.0f;
                    this.doorLight = 1.0f;
                }
                break;
            case CameraLocations.Options:
                {
                    this.UIManager.ShowUpperBar(false);
                    this.UIManager.ShowLowerBar(false);

                    this.TouchCollidersGroup.SetActive(false);

                    OptionItemTouchHandler.ShowSettings = true;

                    instance.CarCustomizationManager.HideCustomizationWindow();

                    this.carLight = 0.0f;
                    this.tableLight = 1.0f;
                    this.wallLight = 0.0f;
                    this.doorLight = 0.0f;
                }
                break;
            case CameraLocations.Stats:
                {
                    
                    this.UIManager.ShowUpperBar(false);
                    this.UIManager.ShowLowerBar(false);
                    this.TouchCollidersGroup.SetActive(false);
                    this.ExtrasTagManager.ShowExtraTags(true);
                    instance.CarCustomizationManager.HideCustomizationWindow();

                    this.carLight = 0.0f;
                    this.tableLight = 0.0f;
                    this.wallLight = 1.0f;
                    this.doorLight = 0.0f;
                }
                break;
            default:
                {
                    // Any other destination, including the Garage, restores both bars, hides the
                    // selectors and sets all four lights to 1.
                    this.UIManager.ShowUpperBar(true);
                    this.UIManager.ShowLowerBar(true);

                    this.carSelector.ShowCarSelector(false);
                    
                    this.ExtrasTagManager.ShowExtraTags(false);
                    this.MapSelector.ShowDoorMaps(false);
                    instance.CarCustomizationManager.HideCustomizationWindow();

                    // On leaving the Car view, the car's components are validated and the selector
                    // returns to the last valid cell.
                    if (oldLoc == CameraLocations.Car)
                    {
                        this.ValidateCar();
                        this.carSelector.SelectLastValidCell();
                    }

                    OptionItemTouchHandler.ShowSettings = false;

                    this.TouchCollidersGroup.SetActive(true);

                    this.carLight = 1.0f;
                    this.tableLight = 1.0f;
                    this.wallLight = 1.0f;
                    this.doorLight = 1.0f;
                }
                break;
        }

        // At the Garage the location labels and the highlight shader switch (1) are on, and the
        // back button hides unless ForceBack is set; anywhere else they are off and the back
        // button is shown.
        if (newLoc == CameraLocations.Garage)
        {
            this.LocationsLabels.ShowLabels(true);
            if (this.HighlightMaterial != null)
            {
                this.HighlightMaterial.SetInt("_HighlightSwitch", 1);
            }
            if (!ForceBack)
            {
                ShowBackButton(false);
            }
        }
        else
        {
            this.LocationsLabels.ShowLabels(false);
            if (this.HighlightMaterial != null)
            {
                this.HighlightMaterial.SetInt("_HighlightSwitch", 0);
            }
            ShowBackButton(true);
        }
    }

    public void CameraRelocationEnd(CameraLocations oldLoc, CameraLocations newLoc)
    {
        CameraTransiting = false;
    }

    private void ValidateCar()
    {
        this.CarHolderManager.ValidateCarComponents(false);
    }

    void OnApplicationQuit()
    {
        GA.API.Design.NewEvent("Quit:Garage");
        // DateTime.Now.ToString gives local time in the current culture's format.
        MetaGame.instance.ExitGarageTimeStamp = DateTime.Now.ToString();
    }

    void OnApplicationPause(bool paused)
    {
        // A timestamp is stored only when pausing, not when resuming.
        if (paused)
        {
            MetaGame.instance.ExitGarageTimeStamp = DateTime.Now.ToString();
        }
    }

    internal void ShowFreebiesPopUp()
    {
        this.shopwindowCreater.OpenFreebies();
    }

    public delegate void ItemOwnedChanged_Del(CarComponents component, int index, bool newOwned);
}
