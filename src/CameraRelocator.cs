/*
 * Moves the main camera between fixed garage viewpoints with iTween and reports each move to
 * GarageManager. PanToLocation stops any running move and picks a target position and rotation. It
 * then starts linear move and rotate tweens. The move tween calls TransitionBegan and
 * TransitionEnded back on this object, and these bracket isTweening. The Car viewpoint turns the
 * car-orbit Rotator on, and every other accepted move leaves it off.
 */
using UnityEngine;
using System.Collections;

public class CameraRelocator : MonoBehaviour
{
    public bool isTweening { get; private set; }
    /// <summary>
    /// Set as soon as the tweens start, so a repeated request for the same spot during a move is
    /// ignored. currentCamLoc changes only when a move completes.
    /// </summary>
    private CameraLocations targetCamLoc;
    private CameraLocations currentCamLoc;

    public float TransitionTime = 1f;
    [SerializeField]
    public Transform defaultTransform;
    [SerializeField]
    public Transform carTransform;
	[SerializeField]
    public Transform doorTransform;
	[SerializeField]
    public Transform optionsTransform;
	[SerializeField]
    public Transform statsTransform;
    
    [SerializeField]
    private Rotator rotator;

    [SerializeField]
    private GoToRace GarageDoor;

    private SoundPlayer soundPlayer;

    private void Start()
    {
        rotator.DeactiveRotator();
        Camera.main.transform.position = defaultTransform.position;
        Camera.main.transform.rotation = defaultTransform.rotation;
        soundPlayer = Camera.main.GetComponent<SoundPlayer>();

    }
    
    /// <summary>
    /// Invoked by name through the move tween's onstart callback. It reports the old and new
    /// locations before isTweening is raised.
    /// </summary>
    void TransitionBegan()
    {
        GarageManager.instance.CameraRelocationStart(currentCamLoc, targetCamLoc);
        isTweening = true;
    }

    /// <summary>
    /// Invoked through the move tween's oncomplete. GarageManager is told before the location is
    /// committed, so it still sees the previous one as current.
    /// </summary>
    void TransitionEnded()
    {
        GarageManager.instance.CameraRelocationEnd(currentCamLoc, targetCamLoc);
        currentCamLoc = targetCamLoc;
        isTweening = false;
    }

    public void PanToLocation(CameraLocations location)
    {
        if (location == targetCamLoc)
        {
            return;
        }

        // A refused door leaves the camera, its running move and the rotator as they are.
        bool doorRefused = location == CameraLocations.Door && !GarageDoor.GoToDoor();

        if (!doorRefused)
        {
            iTween.Stop(Camera.main.gameObject, "move");
            iTween.Stop(Camera.main.gameObject, "rotate");
        
            // Turned off for every accepted move; the Car case below turns it back on, which also
            // resets its pitch.
            rotator.DeactiveRotator();
        }
        
        Vector3 pos;
        Transform rot;
		// The Car spot has no Transform to rotate toward, so a temporary object carries the
		// rotator's camera angle; it is destroyed once the tweens have been started or the door
		// refused.
		GameObject rotParent = new GameObject();
        
        switch (location)
        {
            case CameraLocations.Car:
				// Position comes from the rotator's orbit at its initial pitch, not from
				// carTransform.
				pos = rotator.GetCameraLocation();
				rotParent.transform.rotation = Quaternion.Euler(rotator.CurrentCamEuler);
				rot = rotParent.transform;
                rotator.ActiveRotator();
                break;
            case CameraLocations.Door:
                pos = doorTransform.position;
                rot = doorTransform;
                break;
			case CameraLocations.Options:
				pos = optionsTransform.position;
                rot = optionsTransform;
                break;
			case CameraLocations.Stats:
				pos = statsTransform.position;
                rot = statsTransform;
                break;
            default:
                pos = defaultTransform.position;
                rot = defaultTransform;
                break;
        }

        // A refused door leaves targetCamLoc unchanged, so asking for the door again is not
        // swallowed by the early return.
        if (doorRefused)
        {
            GarageManager.instance.ShowBuyFuelWindow(true);
        }
        else
        {

            Hashtable moveHash = iTween.Hash("time", TransitionTime, "position", pos, "onstart", "TransitionBegan", "onstarttarget", this.gameObject, "oncomplete", "TransitionEnded", "oncompletetarget", this.gameObject, "easetype", iTween.EaseType.linear);
            iTween.MoveTo(Camera.main.gameObject, moveHash);
            iTween.RotateTo(Camera.main.gameObject, iTween.Hash("time", TransitionTime, "rotation", rot, "easetype", iTween.EaseType.linear));
            targetCamLoc = location;
        }
        Destroy(rotParent);
		
        // Plays on every call past the early return, refused doors included. Moving to the Car
        // uses the transition-out sound; every other spot uses transition-in.
        if(soundPlayer)
		{
			if(location == CameraLocations.Car)
			{
				soundPlayer.SoundCatagory = SoundData.Catagory_Sound.CatagoryEnum.Garage;
				soundPlayer.GarageCatagory = SoundData.Catagory_Garage.CatagoryEnum.CameraTransitionOut;
			}
			else
			{
				soundPlayer.SoundCatagory = SoundData.Catagory_Sound.CatagoryEnum.Garage;
				soundPlayer.GarageCatagory = SoundData.Catagory_Garage.CatagoryEnum.CameraTransitionIn;
			}
			soundPlayer.Play(true);
		}
    }
}
