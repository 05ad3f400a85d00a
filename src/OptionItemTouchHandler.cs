/*
 * One floating option flag on the options screen. A tap cycles it through the word IDs in
 * OptionValues and writes the choice to MetaGame (language, sound, music), or logs the player in
 * or out (social). CurrentIndex selects both the label and the state. For music and sound, index 0
 * means on and 1 means off, read back from MetaGame each time the settings show. The static
 * ShowSettings drives all flags at once: it sets a shared target alpha that each Update eases
 * toward, and each Update notices the change to enable or disable the collider. Update also bobs
 * the flag on a sine wave and polls the login state for the social flag.
 */
using UnityEngine;
using System;

public class OptionItemTouchHandler : TouchHandler
{
    public enum InteractionMode
    {
        Toggle, Activation
    }
    public enum OptionType
    {
        Social,
        Language,
        Sound,
        Music
    }
    /// <summary>
    /// TitleID is the word shown before the value; Title is used only by the editor preview in
    /// OnValidate.
    /// </summary>
    public int TitleID;
    public string Title;
    public tk2dTextMesh OptionLabel;
    public InteractionMode Mode;
    public OptionType Type;
    /// <summary>
    /// Speed is the sine phase added per second, and YDistance is the bob height in world units
    /// around the starting Y.
    /// </summary>
    [Range(0, 5)]
    public float Speed;
    public float YDistance;
    /// <summary>
    /// Word IDs, one for each state, indexed by CurrentIndex; every index the code can reach needs
    /// an entry.
    /// </summary>
    public int[] OptionValues;

    private int CurrentIndex;

    /// <summary>
    /// Static and shared by every flag, so one setter fades them all together.
    /// </summary>
    private static float targetAlpha;

    private static bool bshowSettings = false;
    public static bool ShowSettings
    {
        get { return bshowSettings; }
        set
        {
            bshowSettings = value;

            if (value)
            {
                targetAlpha = 1;
            }
            else
            {
                targetAlpha = 0f;
            }

        }
    }


    /// <summary>
    /// Kept per instance, so each flag detects a ShowSettings change once, on its next Update.
    /// </summary>
    private bool lastShow = false;

    private tk2dSlicedSprite[] Informationflag;
    private float currentAlpha;
    private float Velocity;
    private float smoothtime = 0.25f;

    private GameObject Flag;
    private float SinValue;
    private Vector3 OriginalPosition;

    private float value = 0;

    private void Start()
    {
        base.Start();
        Informationflag = GetComponentsInChildren<tk2dSlicedSprite>();

        Flag = gameObject.transform.GetChild(0).gameObject;
        // Random starting phase keeps the flags from bobbing in step; each OnShow restarts from
        // it.
        SinValue = UnityEngine.Random.Range(0, 2 * Mathf.PI);
        OriginalPosition = Flag.transform.position;
        if (Type == OptionType.Language)
        {
            // The language index is LanguageSelected itself, so the order of OptionValues must
            // match the eLanguages values.
            CurrentIndex = MetaGame.instance.LanguageSelected;
        }
        UpdateSettingsLabel(OptionValues[CurrentIndex]);
        GarageManager.instance.LanguageChanged += new EventHandler(instance_LanguageChanged);
    }

    private void instance_LanguageChanged(object sender, EventArgs e)
    {
        UpdateSettingsLabel(OptionValues[CurrentIndex]);

    }

    public override bool OnTouch(string whichManager, TouchObject touch)
    {
        if (whichManager == "Main")
        {
            // Taps count only on release and only while the camera is at the Options location.
            if (touch.Phase == "Ended" && GarageManager.instance.CurrentLocation == CameraLocations.Options)
            {
                if (CommonUISoundEffects.instance != null)
                {
                    CommonUISoundEffects.instance.PlaySound(CommonUISoundEffects.UISounds.Tap);
                }
                if (Mode == InteractionMode.Activation)
                {
                    // For the social flag, index 0 means logged out, so a tap logs in; any other
                    // index logs out. The index is not changed here, because Update picks it up
                    // from the login state.
                    if (CurrentIndex == 0)
                    {
                        if (Type == OptionType.Social)
                        {
                            print("try to loggin");
                            FacebookSDKSingleton.Instance.Login();
                            MetaGame.instance.ShouldLogIn = true;
                        }
                    }

                    else
                    {
                        if (Type == OptionType.Social)
                        {
                            print("try to logout");
                            FacebookSDKSingleton.Instance.Logout();

                            MetaGame.instance.ShouldLogIn = false;

                        }
                    }
                }
                else
                {
                    if (Type == OptionType.Language)
                    {
                        // From any index below the last, the tap selects Arabic and advances; from
                        // the last, it wraps to 0 and English. With two values, 0 goes to 1
                        // (Arabic) and 1 goes to 0 (English).
                        if (CurrentIndex < OptionValues.Length - 1)
                        {
                            MetaGame.instance.LanguageSelected = (int)eLanguages.Arabic;
                            CurrentIndex++;
                        }
                        else
                        {
                            MetaGame.instance.LanguageSelected = (int)eLanguages.English;
                            CurrentIndex = 0;
                        }
                        GarageManager.instance.ChangeLanguage();
                        UpdateSettingsLabel(OptionValues[CurrentIndex]);
                    }
                    if (Type == OptionType.Sound)
                    {
                        // With two values, a tap at 0 turns sound off and moves to 1, and a tap at
                        // 1 turns it on and returns to 0; the event string ends in the new on/off
                        // state.
                        if (CurrentIndex < OptionValues.Length - 1)
                        {
                            MetaGame.instance.SoundOutput = false;
                            CurrentIndex++;
                            GA.API.Design.NewEvent("Player:Option:SFX:0");
                        }
                        else
                        {
                            MetaGame.instance.SoundOutput = true;
                            GA.API.Design.NewEvent("Player:Option:SFX:1");
                            CurrentIndex = 0;
                        }

                        UpdateSettingsLabel(OptionValues[CurrentIndex]);
                    }
                    if (Type == OptionType.Music)
                    {


                        // Music follows the same pattern as sound: a tap at 0 turns it off and
                        // moves to 1, and a tap at 1 turns it on and returns to 0. The label is
                        // refreshed after either branch.
                        if (CurrentIndex < OptionValues.Length - 1)
                        {
                            MetaGame.instance.MusicOutput = false;
                            GA.API.Design.NewEvent("Player:Option:Music:0");

                            if (CurrentIndex < OptionValues.Length - 1)
                            {
                                CurrentIndex++;
                            }
                            else
                            {
                                CurrentIndex = 0;
                            }

                            UpdateSettingsLabel(OptionValues[CurrentIndex]);


                        }
                        else
                        {
                            MetaGame.instance.MusicOutput = true;
                            GA.API.Design.NewEvent("Player:Option:Music:1");
                            CurrentIndex = 0;
                        }

                        UpdateSettingsLabel(OptionValues[CurrentIndex]);
                    }


                }
            }
        }

        return base.OnTouch(whichManager, touch);
    }
    /// <summary>
    /// The social label shows only the state word; the others show title and value joined by " : "
    /// through FlipIfArabic.
    /// </summary>
    public void UpdateSettingsLabel(int labelValue)
    {
        if (Type == OptionType.Social)
        {
            OptionLabel.text = GarageManager.instance.GetWordByID(labelValue);
        }
        else
        {
            OptionLabel.text = GameTools.FlipIfArabic(GarageManager.instance.GetWordByID(TitleID), " : ", GarageManager.instance.GetWordByID(labelValue));
        }
    }
    /// <summary>
    /// Editor preview only: shows the raw number from OptionValues[0], not its word.
    /// </summary>
    private void OnValidate()
    {
        if (Title != string.Empty)
        {
            tk2dTextMesh mesh = GetComponentInChildren<tk2dTextMesh>();
            if (mesh != null && OptionValues.Length > 0)
            {
                mesh.text = Title + " : " + OptionValues[0];
            }
        }
    }
    private void Update()
    {
        if (bshowSettings != lastShow)
        {
            lastShow = bshowSettings;
            if (bshowSettings)
            {
                OnShow();
            }
            else
            {
                OnHide();
            }

        }

        // The phase keeps growing; with Speed 2 it advances 2 each second, so one full bob takes
        // about 3.14 seconds.
        value += Time.deltaTime * Speed;
        Flag.transform.position = new Vector3(Flag.transform.position.x, OriginalPosition.y + Mathf.Sin(value) * YDistance, Flag.transform.position.z);

        // Eases toward the shared target over about 0.25 seconds, so the flags fade rather than
        // pop.
        currentAlpha = Mathf.SmoothDamp(currentAlpha, targetAlpha, ref Velocity, smoothtime);
        setMenuTransparency(currentAlpha);

        if (Mode == InteractionMode.Activation && Type == OptionType.Social)
        {
            int previousIndex = CurrentIndex;
            // The login flag becomes index 0 or 1 and is polled every frame, so a login finishing
            // later still updates the label.
            CurrentIndex = System.Convert.ToInt32(FacebookSDKSingleton.Instance.isLoggedIn);

            if (previousIndex != CurrentIndex)
            {
                UpdateSettingsLabel(OptionValues[CurrentIndex]);
                // The first login earns the one-time Facebook coin.
                if (CurrentIndex == 1 && !MetaGame.instance.FacebookReward)
                    GarageManager.instance.FacebookReward.ShowFacebookReward();
            }
        }
    }
    private void setMenuTransparency(float alpha)
    {
        // Only alpha changes; the RGB of the label and of every sliced sprite is kept.
        OptionLabel.color = new Color(OptionLabel.color.r, OptionLabel.color.g, OptionLabel.color.b, alpha);

        for (int i = 0; i < Informationflag.Length; i++)
        {
            Informationflag[i].color = new Color(Informationflag[i].color.r, Informationflag[i].color.g, Informationflag[i].color.b, alpha);
        }
    }

    private void OnShow()
    {
        UpdateSettingsLabel(OptionValues[CurrentIndex]);
        value = SinValue;
        gameObject.GetComponent<BoxCollider>().enabled = true;
        if (Type == OptionType.Music)
        {
            // MusicOutput true gives index 0 and false gives index 1, matching the tap cycle.
            CurrentIndex = 1 - System.Convert.ToInt32(MetaGame.instance.MusicOutput);
            UpdateSettingsLabel(OptionValues[CurrentIndex]);
        }
        else if (Type == OptionType.Sound)
        {
            CurrentIndex = 1 - System.Convert.ToInt32(MetaGame.instance.SoundOutput);
            UpdateSettingsLabel(OptionValues[CurrentIndex]);
        }

    }

    private void OnHide()
    {
        gameObject.GetComponent<BoxCollider>().enabled = false;
    }

    public void OnActivate()
    {
        // For the social flag the index advances by one; the other types only refresh their label.
        if (Mode == InteractionMode.Activation)
        {
            if (Type == OptionType.Social)
            {
                CurrentIndex++;
            }
            UpdateSettingsLabel(OptionValues[CurrentIndex]);
        }
    }

    public void OnDeactivate()
    {
        if (Mode == InteractionMode.Activation)
        {
            // The social flag returns to its logged-out state word.
            if (Type == OptionType.Social)
            {
                CurrentIndex = 0;
            }

            UpdateSettingsLabel(OptionValues[CurrentIndex]);
        }
    }
}
