using System.Collections;
using UnityEngine;

/// <summary>
/// Horizontal strip of car icons; swaps the displayed car model and routes to the customization or
/// buy flow.
/// </summary>
public class CarSelector : MonoBehaviour {
    [HideInInspector]
    public GameObject CarPrefab;
    public Transform CarHolder;
    public GameObject selectBorder;

    private GameObject newCar;
    private GameObject SelectedCarIcon;
    private Transform selectedCell;
    private float OriginalYPosition;
    private GameObject lastCar;
    private Vector3 CarEulerRotation;

    [SerializeField]
    private tk2dBaseSprite LeftSprite;
    [SerializeField]
    private tk2dBaseSprite RightSprite;

    private BoxCollider col;
    private ScrollArea area;

    private bool canSelect = true;
    /// <summary>
    /// -1 means no car is chosen yet; SelectLastValidCell replaces it with the saved body.
    /// </summary>
    private int selectedIndex = -1;

    void Awake() {
        OriginalYPosition = transform.localPosition.y;
        col = collider as BoxCollider;
        area = GetComponent<ScrollArea>();
    }

    void Start() {
        SelectLastValidCell();
        // Also listens for purchases so a newly bought car that is currently selected opens its
        // customization window.
        GarageManager.instance.CarCustomizationManager.CustomizationWindows[3].
            GetComponent<CarCustomization_BuyConfirmation>().Delegate_OnConfirmBuy += OnConfirmBuy;
        
        CarEulerRotation = new Vector3(0, CarHolder.GetComponent<Rotator>().InitialCarRotation, 0);
        StartCoroutine(updateCollider());
    }

    private IEnumerator updateCollider() {
        // Waits until the end of the frame so the camera has its final viewport before the
        // collider is sized.
        yield return new WaitForEndOfFrame();
        if (col) {
            UpdateColliderToResolution();
        }
    }

    private void UpdateColliderToResolution() {
        Vector2 min = new Vector2(0, 0);
        // Spans 99% of the viewport width; the collider grows to that world width and its centre
        // moves by half, so it starts at the strip's left edge.
        Vector2 max = new Vector2(0.99f, 0);

        Vector3 pointMin = tk2dCamera.Instance.camera.ViewportToWorldPoint(min);
        Vector3 pointMax = tk2dCamera.Instance.camera.ViewportToWorldPoint(max);
        float distX = Mathf.Abs(pointMin.x - pointMax.x);
        col.size = new Vector3(distX, col.size.y, col.size.z);
        col.center = new Vector3(distX / 2, col.center.y, col.center.z);

        area.CalculateMinMax();
        area.CalculateContentExtents();
    }

    void OnDestroy() {
        // GarageManager may already be gone when the scene unloads.
        if (GarageManager.instance != null) {
            GarageManager.instance.CarCustomizationManager.CustomizationWindows[3].
            GetComponent<CarCustomization_BuyConfirmation>().Delegate_OnConfirmBuy -= OnConfirmBuy;
        }
    }

    private void OnConfirmBuy(CarComponents comp, int compType) {
        // Only a body purchase for the car now shown refreshes the window.
        if (comp == CarComponents.Carbody && compType == selectedIndex) {
            GarageManager.instance.CarCustomizationManager.ShowCustomizationWindow();
        }
    }


	/// <summary>
	/// Selects the last valid cell when Shop is opened
	/// </summary>
    public void SelectLastValidCell()
    {
        // index of the saved car body
        selectedIndex = EncryptedPlayerPrefs.GetInt("GCC_body", 0);
        // No matching cell leaves the border where it was, yet selectedIndex still holds the saved
        // value.
        CarSelectorItem[] children = GetComponentsInChildren<CarSelectorItem>();
	    foreach (CarSelectorItem item in children)
	    {
	        if (item.CellIndex == selectedIndex)
	        {
                SelectCarCell(item.transform);
	            break;
	        }
	    }
    }

	private void EnableSelection(){
		canSelect = true;
	}
	
	/// <summary>
	/// Selects the car cell.
	/// </summary>
	/// <param name="cellTransform">Cell transform.</param>
	public void SelectCarCell(Transform cellTransform) {
		// While a car swap runs, the border stays put so it matches the car being shown.
		if(canSelect){
            selectBorder.transform.parent = cellTransform;
            selectBorder.transform.localPosition = new Vector3(0, 0, -0.1f);
            selectBorder.SetActive(true);
            selectedCell = cellTransform;
        }
    }

    public void SelectCar(int index) {
		if(!canSelect){
			return;
		}
		
		if (selectedIndex == index)  // the same car body model
		{
            // Reselecting the current body would spawn a duplicate model.
            return; // just do nothing if the body car is already selected
		}

        // A previous exiting car that has not finished is removed before lastCar is overwritten.
        DestroyLastCar(); // destroy last car if exists
        selectedIndex = index;

        // set up destroy, rotation, camera position for adding new car
        CarPrefab = GarageManager.instance.GarageCarAsset.Bodies.Types[index].Prefab;

        // add new car   
        Vector3[] carEnterStage = iTweenPath.GetPath("carEnterStage");
        Vector3[] carExitStage = iTweenPath.GetPath("carExitStage");
        // The new car starts at the first point of the enter path, facing the start of the exit
        // path.
        newCar = Instantiate(CarPrefab, carEnterStage[0], Quaternion.LookRotation((carExitStage[0] - carEnterStage[0]).normalized)) as GameObject;
        newCar.transform.parent = CarHolder;
        iTween.MoveTo(newCar, iTween.Hash("path", carEnterStage, "time", 0.5f, "easetype", iTween.EaseType.linear));
        iTween.RotateTo(newCar, iTween.Hash("rotation", Vector3.zero, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.linear));

        // change car
        carExitStage[0] = GarageManager.instance.CurrentCar.transform.position;
        iTween.MoveTo(GarageManager.instance.CurrentCar.gameObject, iTween.Hash(
            "path", carExitStage,
            "time", 0.5f,
            "easetype", iTween.EaseType.linear,
            "oncomplete", "CurrentCarExit", //oncomplete, after exit, destory last car
            "oncompletetarget", this.gameObject,
            "oncompleteparams",GarageManager.instance.CurrentCar.gameObject));
        iTween.RotateTo(GarageManager.instance.CurrentCar.gameObject, iTween.Hash(
            "rotation", CarEulerRotation,
            "time", 0.5f,
            "easetype", iTween.EaseType.linear));
        // Detached from CarHolder so the holder's rotation no longer moves the leaving car.
        GarageManager.instance.CurrentCar.transform.parent = null;
        lastCar = GarageManager.instance.CurrentCar.gameObject;

        // Setup new CurrentCar in GarageCar
        GarageManager.instance.SetNewCar(newCar.GetComponent<GarageCar>(), false);
        GC_Component.ShouldShowMenu = false;
        OnSelectCar(index);

        // Selection is locked for 0.5 s, the same as the tween time, so swaps cannot overlap.
        Invoke("EnableSelection", 0.5f);
        canSelect = false;
    }

	/// <summary>
	/// This calllback method is called by a iTween after it moves the car out of the view.
	/// </summary>
	/// <param name='selfCar'>
	/// Self car that calls this method as a callback
	/// </param>
	public void CurrentCarExit(GameObject selfCar){
		// Both CurrentCarExit and DestroyLastCar may target the same car; Unity's null check on
		// lastCar keeps this from running twice.
		iTween.Stop(selfCar);
		Destroy(selfCar);
	}

	public void DestroyLastCar() {
		if (lastCar != null) {
			iTween.Stop(lastCar);
			Destroy(lastCar);
            lastCar = null;
		}
	}

	/// <summary>
	/// Shows the car selector. 
	/// Called by AnimSequence to show or hide car selector while transiting between garage and car customization
	/// </summary>
	/// <param name='show'>
    /// if true, show car selector, otherwise hide
	/// </param>
	/// <param name="instantly">
	/// if it is false, play a animation
	/// </param>
    public void ShowCarSelector(bool show, bool instantly = false) {
        float newY, borderNewY;

        if (show) {
            newY = OriginalYPosition;
            borderNewY = 0;
            SelectLastValidCell();
        }
        else {
            // Hidden means 2 units below the original position; the side sprites move to -2 with
            // it.
            newY = OriginalYPosition - 2;
            borderNewY = -2;
			GarageManager.instance.BuyButton.OpenShoppingButtons(false);
        }

		if (!instantly){
			iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "y", newY, "easetype", iTween.EaseType.easeOutSine, "time", 0.5f));
            iTween.MoveTo(LeftSprite.gameObject, iTween.Hash("islocal", true, "y", borderNewY, "easetype", iTween.EaseType.easeOutSine, "time", 0.5f));
            iTween.MoveTo(RightSprite.gameObject, iTween.Hash("islocal", true, "y", borderNewY, "easetype", iTween.EaseType.easeOutSine, "time", 0.5f));
		}
        else {
            transform.localPosition = new Vector3(transform.localPosition.x, newY, transform.localPosition.z);
            LeftSprite.transform.localPosition = new Vector3(LeftSprite.transform.localPosition.x,borderNewY,LeftSprite.transform.localPosition.z);
            RightSprite.transform.localPosition = new Vector3(RightSprite.transform.localPosition.x, borderNewY, RightSprite.transform.localPosition.z);
        }
    }
    // update the customizationManager's body window
    private void OnSelectCar(int carIndex) {
        // if owned init the customization window UI
        if (GarageManager.instance.IsCarComponentOwned(CarComponents.Carbody, carIndex)) {
            GarageManager.instance.CarCustomizationManager.ShowCustomizationWindow();
            GarageManager.instance.CarCustomizationManager.tryToBuyCar = false;
        }
        else if (MetaGame.instance.Level < GarageManager.instance.GarageCarAsset.Bodies.Types[carIndex].LevelRequirement) {
            // level too low to buy this car: go back to the main menu without the buy window
            GarageManager.instance.CarCustomizationManager.CurrentWindow = GarageManager.instance.CarCustomizationManager.MainMenu;
            GarageManager.instance.CarCustomizationManager.tryToBuyCar = false;
            GarageManager.instance.CarCustomizationManager.ShowBuyWindow(false);
        }
        else {
            // if not owned, init buy currency window, number 2 is buy currency
            CarCustomization_BuyCurrency buyCurrencyWindow = GarageManager.instance.CarCustomizationManager.CustomizationWindows[2].GetComponent<CarCustomization_BuyCurrency>();
            // The price must be linked before the buy window is shown.
            buyCurrencyWindow.LinkToCarComponent(CarComponents.Carbody, carIndex); 

            GarageManager.instance.CarCustomizationManager.ShowBuyWindow(true);
            GarageManager.instance.CarCustomizationManager.tryToBuyCar = true;
        }
    }
}
