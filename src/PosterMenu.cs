/*
 * A poster that flies from its resting spot toward the stats camera view, fading in its sprites
 * and sliding a mask down to reveal its content, then returns and hides on close. The static
 * IsMenuOpened allows only one poster open at a time across all instances, and Open acts only at
 * the Stats camera location. Start records the rest pose, raises the lower mask to the upper
 * mask's height and deactivates the object, so Open must re-enable it. When Close's rotation tween
 * finishes, it deactivates the poster; Update eases alpha toward its target every frame.
 */
using UnityEngine;

public class PosterMenu : MonoBehaviour 
{
    /// <summary>
    /// Static, so it is shared by every poster.
    /// </summary>
    public static bool IsMenuOpened = false;
    [Range(0, 1)]
    public float CameraOffsetScale;
    /// <summary>
    /// Tween duration in seconds; it also sets the fade smoothing at 0.75 of this value.
    /// </summary>
    [Range(0, 1)]
    public float Time = 1;
    public tk2dTextMesh PosterTitle;

    public tk2dUIMask LowerMask;
    public tk2dUIMask UpperMask;
    private float smoothtime = 0.25f;

    private float lowerMaskPosition;
    protected virtual void Start()
    {
        OriginalPosition = gameObject.transform.position;
        // The open height of the lower mask is saved before the mask is raised to the upper mask.
        lowerMaskPosition = LowerMask.transform.localPosition.y;
        LowerMask.transform.localPosition = new Vector3(LowerMask.transform.localPosition.x, UpperMask.transform.localPosition.y, LowerMask.transform.localPosition.z);
        // The rest rotation is fixed at 90 degrees around Y, whatever rotation the poster has in
        // the editor.
        OrginalRotation = new Vector3(0f, 90, 0);
        MenuSprites = GetComponentsInChildren<tk2dBaseSprite>();
        // currentAlpha starts at 0, so every sprite begins fully transparent.
        setMenuTransparency(currentAlpha);
        gameObject.SetActive(false);
        soundPlayer = GetComponent<SoundPlayer>();
    }

    private Vector3 OriginalPosition;
    private Vector3 OrginalRotation;

    private tk2dBaseSprite[] MenuSprites;
    private float currentAlpha;
    private float targetAlpha;
    private float Velocity;
    protected SoundPlayer soundPlayer;
    protected virtual void Update()
    {
        // With Time 1 the smoothing time is 0.75 seconds.
        currentAlpha = Mathf.SmoothDamp(currentAlpha, targetAlpha, ref Velocity, Time * 0.75f);
        setMenuTransparency(currentAlpha);
    }

    public virtual void Open()
    {
        if (IsMenuOpened == false)
        {
            if (GarageManager.instance.CurrentLocation == CameraLocations.Stats) // DONOT OPEN FOR ANYOTHER LOCATION
            {
                targetAlpha = 1;
                Velocity = 0;

                IsMenuOpened = true;
                gameObject.SetActive(true);
                // A close still running is stopped, so its rotation end cannot hide this poster.
                iTween.Stop(gameObject);
                iTween.Stop(LowerMask.gameObject);

                // Example: rest (0,0,0), stats view (10,2,-5), scale 0.5 gives the end point
                // (5,2,-5); if the poster is now at (1,0,0), it moves by (4,2,-5).
                Vector3 moveAmount = (GarageManager.instance.CameraRelocator.statsTransform.transform.position - OriginalPosition);
                // Only the X offset is scaled, so the poster stops part way across while keeping
                // the full height and depth change toward the camera; the move is taken from where
                // the poster now is, so a reopen during a close ends at the same place.
                moveAmount = new Vector3(moveAmount.x * CameraOffsetScale, moveAmount.y, moveAmount.z) + OriginalPosition - transform.position;

                // Light spost is turned to 0 while a poster is open, and Close sets it back to 1.
                GarageManager.instance.SetLightIntensity((int)eLights.spost, 0);
                // looktarget turns the poster toward the stats view as it moves; Close rotates it
                // back to the rest rotation.
                iTween.MoveAdd(gameObject, iTween.Hash("space", Space.World, "amount", moveAmount, "looktarget", GarageManager.instance.CameraRelocator.statsTransform.transform.position, "time", Time));
                iTween.MoveTo(LowerMask.gameObject, iTween.Hash("islocal", true, "y", lowerMaskPosition, "time", Time, "easetype", iTween.EaseType.linear));

                GarageManager.instance.CurrentPosterMenu = this;

                if (soundPlayer != null)
                {
                    soundPlayer.Play(true);
                }
            }
        }
        // Runs even when nothing opened, which keeps the sprites at the current alpha.
        setMenuTransparency(currentAlpha);
    }
    public virtual void Close()
    {
        // The sound plays only if a poster was open, but the tweens and the light reset below
        // always run.
        if (IsMenuOpened == true)
        {
            if (soundPlayer != null)
            {
                soundPlayer.Play(true);
            }
        }
        IsMenuOpened = false;
        // A negative starting velocity makes the fade drop quickly from its first frame.
        Velocity = -10;
        GarageManager.instance.SetLightIntensity((int)eLights.spost, 1);
        iTween.MoveTo(gameObject, iTween.Hash("position", OriginalPosition, "time", Time, "oncomplete", "OnCompleteClose"));
        iTween.RotateTo(gameObject, iTween.Hash("rotation", OrginalRotation, "time", Time, "oncomplete", "OnCompleteRotation"));
        targetAlpha = 0;
        // The mask moves 2 units above the upper mask, in 0.9 of the poster's time, so it covers
        // the content before the poster settles.
        iTween.MoveTo(LowerMask.gameObject, iTween.Hash("islocal", true, "y", UpperMask.transform.localPosition.y + 2, "time", Time * 0.9));


        GarageManager.instance.CurrentPosterMenu = null;

    }

    private void OnCompleteRotation()
    {
        // The poster deactivates at the end of the rotation, which is why Open stops any running
        // tween first.
        gameObject.SetActive(false);
    }
    private void OnCompleteClose()
    {

    }
    private void setMenuTransparency(float alpha)
    {
        PosterTitle.color = new Color(PosterTitle.color.r, PosterTitle.color.g, PosterTitle.color.b, alpha);

        for (int i = 0; i < MenuSprites.Length; i++)
        {
            MenuSprites[i].color = new Color(MenuSprites[i].color.r, MenuSprites[i].color.g, MenuSprites[i].color.b, alpha);
        }
    }
}
