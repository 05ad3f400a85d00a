using UnityEngine;


/// <summary>
/// Slides the customization panel in and out and holds the component and tier being edited.
/// </summary>
public class CarCustomizationManager : MonoBehaviour {
	
	public CarCustomization CurrentWindow;		// the current menu ghat shoud  be shown
	
	public CarCustomization_MainMenu MainMenu;		// the mainmenu for the robot custimization ..
	
	public float LocalOpenX;
	private Vector3 InitialLocation;
	private Vector3 OpenLocation;
	private Vector3 TargetLocation;
	private Vector3 vel;
	private float smoothTime = 0.3f;
	public float TweenTime;						// the time it should take to open
	
	public CarCustomization[] CustomizationWindows; // the rest of the windows

    SoundPlayer soundPlayer;

    [HideInInspector]
    public CarComponents linkedComponent;
    [HideInInspector]
    public int linkedComponentType;

    [HideInInspector]
    public bool tryToBuyCar = false;        // special flag that is used in case of special condition when buying a new robot
	
	
	// Use this for initialization
	void Start () {
		soundPlayer = GetComponent<SoundPlayer>();

		// The closed and open positions share y and z; only x moves, to LocalOpenX.
		InitialLocation = transform.localPosition;
		OpenLocation = new Vector3(LocalOpenX, transform.localPosition.y,transform.localPosition.z);
		// Starts closed; the panel slides by SmoothDamp toward TargetLocation each frame.
		HideCustomizationWindow();
	}
	
	/*
     * Function used for showing the main menu of the robot changing
     * */
	public void ShowCustomizationWindow()
	{
		HideAllWindows();
		MainMenu.CreateComponentsButtons();
		GC_Component.ShouldShowMenu = true;
		
		TargetLocation = OpenLocation;
	}
	
	internal void HideCustomizationWindow ()
	{
		GC_Component.ShouldShowMenu = false;
		TargetLocation = InitialLocation;
	}
	
	/*
	 * function used for showing the buy windows
	 * currency not being available
	 * */
    internal void ShowBuyWindow(bool shown)
    {
        HideAllWindows();
        if (shown)
        {
		    // Assumes window index 2 holds CarCustomization_BuyCurrency.
		    CustomizationWindows[2].GetComponent<CarCustomization_BuyCurrency>().Show();
        }
    }
	
	/*
	 * function that hide all the windows that handle robot customization
	 * */
	internal void HideAllWindows()
	{
		// Deactivates directly without calling Hide, so OnHide is not run.
		for (int i = 0; i < CustomizationWindows.Length; i++)
		{
            CustomizationWindows[i].gameObject.SetActive(false);	
		}
	}

	
	// Update is called once per frame
	void Update () {
        // vel carries the damping speed between frames and must persist across calls.
        transform.localPosition = Vector3.SmoothDamp(transform.localPosition, TargetLocation, ref vel, smoothTime);
	}

    public void updateCarComponent()
    {
        if ((bool)soundPlayer)
            soundPlayer.Play();

        // Marks the tier owned before refreshing the car, so the car shows the bought part.
        GarageManager.instance.SetComponentPossesion(linkedComponent, linkedComponentType, true);
        GarageManager.instance.CurrentCar.UpdateCarComponents();

		// Assumes window index 3 holds CarCustomization_BuyConfirmation.
		CustomizationWindows[3].GetComponent<CarCustomization_BuyConfirmation>().Delegate_OnConfirmBuy(linkedComponent, linkedComponentType);
		
    }
	
	
 void OnDrawGizmosSelected ()
 {
	Gizmos.color = Color.blue;
	Gizmos.DrawWireSphere(transform.TransformPoint(LocalOpenX, 0, 0), .15f);	
 }
}
