/*
 * Takes the player from the garage to a race. With fuel above zero, GoToDoor hooks the
 * confirmation OK button to OnRaceConfirmation. Confirming spends one fuel unless it is infinite,
 * hides the door maps and tutorial, plays both door animations and moves the main camera along the
 * "GoToRacePath" iTween path. Scene 1 loads 1.5 seconds later. Start reads that path and the sound
 * player.
 */
using UnityEngine;

public class GoToRace : TouchHandler {

	[Range(2,360)]public float CameraRotation;
	[Range(2,360)]public float GoToRaceExitRotation;
	public UnityEngine.Animation RightGarageDoor;
	public UnityEngine.Animation LeftGarageDoor;
	public CameraRelocator CameraRelocator;

	private Vector3[] GoToRacePath;

	private Vector3 CameraEulerRotation;
	private Vector3 CarExitEulerRotation;
	private SoundPlayer doorSoundPlayer;	

	protected override void Start () {
		base.Start();
		CameraEulerRotation = new Vector3(CameraRotation,0,0);
		CarExitEulerRotation = new Vector3(0,GoToRaceExitRotation,0);
		GoToRacePath = iTweenPath.GetPath("GoToRacePath");
		doorSoundPlayer = GetComponent<SoundPlayer>();
	}

	void OnDisable()
	{
		// Unhooking here keeps a disabled door from reacting to the shared OK button.
		GarageManager.instance.RaceConfirmationWindow.OkButton.OnClick -= OnRaceConfirmation;
	}
	/// <summary>
	/// Returns false with no fuel. The OK handler is removed before it is added, so however often
	/// the door is visited a confirm runs OnRaceConfirmation once.
	/// </summary>
	public bool GoToDoor()
	{
		if (MetaGame.instance.Fuel > 0)
		{
			GarageManager.instance.RaceConfirmationWindow.OkButton.OnClick -= OnRaceConfirmation;
			GarageManager.instance.RaceConfirmationWindow.OkButton.OnClick += OnRaceConfirmation;
            PlaySound();
			return true;
		}
		else
		{
			return false;
		}
	}

    void OnRaceConfirmation() {
        // Fuel is spent only on confirmation, not when the door is merely visited.
        if (!MetaGame.instance.InfiniteFuel)
            MetaGame.instance.Fuel--;
        GarageManager.instance.MapSelector.ShowDoorMaps(false);
        GarageManager.instance.TutorialManager.Show(false);
        RaceButton_OnClick();
        PlaySound();
    }
	public void RaceButton_OnClick () {
	    GarageManager.instance.ShowRaceConfirmation(false);
		GarageManager.instance.ShowBackButton(false);
	    RightGarageDoor.animation.Play();
		LeftGarageDoor.animation.Play();
		doorSoundPlayer.Play(true);
		MoveCamera();
		GarageManager.instance.ShowBackButton(false);
		// The scene loads 1.5 s in, well before the 5 s camera move would finish.
		Invoke("StartRace",1.5f);
	
	}
	void MoveCamera()
	{
		iTween.MoveTo(Camera.main.gameObject,iTween.Hash(
			"path",GoToRacePath,
			"time",5f,
			"easetype",iTween.EaseType.easeOutExpo));
	}
	public void StartRace()
	{
		Application.LoadLevel(1);
	}
    void PlaySound() {
        if (CommonUISoundEffects.instance != null) CommonUISoundEffects.instance.PlaySound(CommonUISoundEffects.UISounds.Tap);

    }
}
