using UnityEngine;

/// <summary>
/// Keeps a single static instance that other scripts use to play UI sounds; it is cleared in
/// OnDestroy so callers can check it for null.
/// </summary>
public class CommonUISoundEffects : MonoBehaviour {

	// Static instance
	public static CommonUISoundEffects instance;

	// Sounds used for UI Actions
	public enum UISounds
	{
		Tap,			// Player taps on an element in the UI
		Error,			// Player tries to do something but can't
		InstallNewComponent,		// Player purchases a new component
		SelectComponent			// Player selects a component
	}

	private SoundPlayer soundPlayer;

	private void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start () {
		soundPlayer = GetComponent<SoundPlayer>();
	}

	void OnDestroy()
	{
		instance = null;
	}

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Returns without sound if no SoundPlayer was found in Start, including calls made before
	/// Start has run.
	/// </summary>
	public void PlaySound(UISounds whichSound)
	{
		if (soundPlayer == null)
		{
			return;
		}

		switch (whichSound)
		{
		case UISounds.Error :
			soundPlayer.SoundCatagory = SoundData.Catagory_Sound.CatagoryEnum.EssentialSFX;
			soundPlayer.EssentialSFXCatagory = SoundData.Catagory_EssentialSFX.CatagoryEnum.GenericNotification;
			break;
		case UISounds.InstallNewComponent :
			soundPlayer.SoundCatagory = SoundData.Catagory_Sound.CatagoryEnum.Garage;
			soundPlayer.GarageCatagory = SoundData.Catagory_Garage.CatagoryEnum.InstallingNewPart;
			break;
		case UISounds.SelectComponent :
			soundPlayer.SoundCatagory = SoundData.Catagory_Sound.CatagoryEnum.Garage;
			soundPlayer.GarageCatagory = SoundData.Catagory_Garage.CatagoryEnum.SelectingCarComponent;
			break;
		case UISounds.Tap :
			soundPlayer.SoundCatagory = SoundData.Catagory_Sound.CatagoryEnum.EssentialSFX;
			soundPlayer.EssentialSFXCatagory = SoundData.Catagory_EssentialSFX.CatagoryEnum.SingleTap;
			break;
		}
		soundPlayer.Play(true);
	}
}
