/*
 * Runs a step-by-step garage tutorial from TutorialMessages.Instance.TutorialInstructions.
 * Progress, skip and completion are saved to EncryptedPlayerPrefs whenever their properties are
 * set, and are reloaded in OnEnable. Start gathers the garage colliders, disables them all and
 * shows the next step. Each step's ExitEvent decides which single collider is re-enabled, and the
 * step advances through the Next button or through an external call to SpecialColliderPressed.
 * After the last step the tutorial is marked complete and every collider is enabled again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Reflection;

public class GarageTutorialManager : MonoBehaviour {

    public GameObject windowContents;
    public tk2dTextMesh MessegeText;
    public tk2dUIItem NextButton;
    public tk2dUIItem SkipButton; // to completly Skip the tutorial
    public tk2dUIItem HideButton; // to hide the tutorial for some time when its a dead message

    /// <summary>
    /// The setter saves at once, so the index survives restarts; -1 means no step has been shown
    /// yet.
    /// </summary>
    public int CurrentTutorialIndex { 
        get
        {
            return currentTutorialIndex;
        }
        set
        {
            currentTutorialIndex = value; EncryptedPlayerPrefs.SetInt("Tutorial_CurrentTutorialIndex", currentTutorialIndex);
        }
    }
    public bool TutorialSkipped { 
        get
        {
            return tutorialSkipped;
        }
        set
        {
            tutorialSkipped = value; EncryptedPlayerPrefs.SetInt("Tutorial_HasSkipped", Convert.ToInt32(tutorialSkipped));
        }
    }
    public bool TutorialCompleted { 
        get
        {
            return tutorialCompleted;
        }
        set
        {
            tutorialCompleted = value; EncryptedPlayerPrefs.SetInt("Tutorial_HasCompleted", Convert.ToInt32(tutorialCompleted));
        }
    }


    bool tutorialSkipped, tutorialCompleted;
    int currentTutorialIndex;

    /// <summary>
    /// Filled by InitializeColliders from GarageColliders; the coroutines enable and disable this
    /// whole list.
    /// </summary>
    List<Collider> AllColliders;
    public bool Debug;
    public static bool StaticDebug = false;
    public GarageLocationsColliders GarageColliders;

    /// <summary>
    /// One optional pointer object per instruction, indexed like TutorialInstructions; OnValidate
    /// keeps the two counts equal.
    /// </summary>
    public List<GameObject> AllPointers;

    /// <summary>
    /// Reset to false on every validation, so ticking it just runs OnValidate again.
    /// </summary>
    [Button]
    public bool Validate;

    GameObject lastPointer;

    void OnValidate()
    {
        Validate = false;
        if (AllPointers != null && TutorialMessages.Instance != null)
        {
            // Pads AllPointers with nulls or trims it from the end until its count equals the
            // number of instructions; with 5 pointers and 3 instructions, the last 2 are removed.
            if (TutorialMessages.Instance.TutorialInstructions.Length != AllPointers.Count)
            {
                int diffrence = AllPointers.Count - TutorialMessages.Instance.TutorialInstructions.Length;
                int absDiffrence = Mathf.Abs(diffrence);

                if (diffrence < 0)
                {
                    for (int i = 0; i < absDiffrence; i++)
                    {
                        AllPointers.Add(null);
                    }
                }
                else
                {
                    for (int i = 0; i < absDiffrence; i++)
                    {
                        AllPointers.RemoveAt(AllPointers.Count - 1);
                    }
                }
            }
        }

        // In edit mode, a ticked Debug resets the saved progress to not skipped, not completed and
        // index -1 on each validation.
        if (!Application.isPlaying)
        {
            StaticDebug = Debug;
            if (StaticDebug == true)
            {
                StaticDebug = false;
                TutorialCompleted = false;
                TutorialSkipped = false;
                CurrentTutorialIndex = -1;
            }
        }
    }

    void OnEnable()
    {
        currentTutorialIndex    = EncryptedPlayerPrefs.GetInt("Tutorial_CurrentTutorialIndex", -1);
        tutorialSkipped         = Convert.ToBoolean(EncryptedPlayerPrefs.GetInt("Tutorial_HasSkipped", 0));
        tutorialCompleted       = Convert.ToBoolean(EncryptedPlayerPrefs.GetInt("Tutorial_HasCompleted", 0));

        NextButton.OnClick      += NextButton_OnClick;
        SkipButton.OnClick      += SkipButton_OnClick;
        HideButton.OnClick      += HideButton_OnClick;
    }

    /// <summary>
    /// Waits until the end of the frame before enabling or disabling every gathered collider.
    /// </summary>
    IEnumerator<YieldInstruction> ActivateColliders(bool activate)
    {
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < AllColliders.Count; i++)
        {
            AllColliders[i].enabled = activate;
        }
    }

    

    IEnumerator<YieldInstruction> ActivateSelectedCollider(EExitEvent exitEventLocation)
    {
        // Next and FacebookSignIn enable no collider, and BackToMain shares the back button
        // collider.
        yield return new WaitForEndOfFrame();
        switch (exitEventLocation)
        {
            case EExitEvent.Next:
                break;
            case EExitEvent.BackButton:
            case EExitEvent.BackToMain:
                GarageColliders.BackButtonCollider.enabled = true;
                break;
            case EExitEvent.OptionMenu:
                GarageColliders.OptionCollider.enabled = true;
                break;
            case EExitEvent.CustomizationMenu:
                GarageColliders.CustomizationCollider.enabled = true;
                break;
            case EExitEvent.PerformanceMenu:
                GarageColliders.PerformaceCollider.enabled = true;
                break;
            case EExitEvent.RaceMenu:
                GarageColliders.RaceCollider.enabled = true;
                break;
            case EExitEvent.ChallengesMenu:
                GarageColliders.ChallengesCollider.enabled = true;
                break;
            case EExitEvent.LeaderboardMenu:
                GarageColliders.LeaderboardCollider.enabled = true;
                break;
            case EExitEvent.FacebookSignIn:
                break;
            case EExitEvent.StoreMenu:
                GarageColliders.StoreMenuCollider.enabled = true;
                break;
            case EExitEvent.FuelMenu:
                GarageColliders.FuelMenuCollider.enabled = true;
                break;
        }
    }

    /// <summary>
    /// Only hides the window; the step, its colliders and the saved progress stay as they are.
    /// </summary>
    void HideButton_OnClick()
    {
        Show(false);
    }

    // Use this for initialization
    void Start()
    {
        if (StaticDebug)
        {
            StaticDebug = false;
            TutorialCompleted = false;
            TutorialSkipped = false;
            CurrentTutorialIndex = -1;
        }
        InitializeColliders();
        // Because this advances the index, a resumed session continues from the step after the
        // saved index.
        if (!TutorialSkipped && !TutorialCompleted)
        {
            ActiveAllColliders(false);
            NextInstruction();
        }
    }


    /// <summary>
    /// Removes the handlers that OnEnable adds, so a re-enable does not add them twice.
    /// </summary>
    void OnDisable()
    {
        NextButton.OnClick -= NextButton_OnClick;
        SkipButton.OnClick -= SkipButton_OnClick;
        HideButton.OnClick -= HideButton_OnClick;

    }

    /// <summary>
    /// Skipping is saved and every collider is re-enabled, so the garage works normally from then
    /// on.
    /// </summary>
    void SkipButton_OnClick()
    {
        TutorialSkipped = true;
        ActiveAllColliders(true);
        windowContents.SetActive(false);
    }

    void NextButton_OnClick()
    {
        SpecialColliderPressed();
    }

    /// <summary>
    /// Acts only during an active tutorial with a valid index. A BackToMain step advances only when
    /// called with backToMain true, and every other step only when called with false, which is what
    /// the Next button passes.
    /// </summary>
    public void SpecialColliderPressed(bool backToMain = false)
    {
        if (CurrentTutorialIndex >= 0 && CurrentTutorialIndex < TutorialMessages.Instance.TutorialInstructions.Length)
        {
            if (!TutorialSkipped && !TutorialCompleted)
            {
                if (TutorialMessages.Instance.TutorialInstructions[CurrentTutorialIndex].ExitEvent == EExitEvent.BackToMain)
                {
                    if (backToMain)
                    {
                        NextInstruction();
                    }
                }
                else
                {
                    if (!backToMain)
                    {
                        NextInstruction();
                    }
                }
            }
        }
    }


    void NextInstruction()
    {
        // With 5 instructions, indices 0 to 3 advance to the next step, while index 4 completes
        // the tutorial.
        if (CurrentTutorialIndex < TutorialMessages.Instance.TutorialInstructions.Length - 1)
        {
            CurrentTutorialIndex++;
            EExitEvent exitEvent = TutorialMessages.Instance.TutorialInstructions[CurrentTutorialIndex].ExitEvent;
            ShowTutorialInstruction(TutorialMessages.Instance.TutorialInstructions[CurrentTutorialIndex]);
            // GoldToAdd is granted each time a step is shown.
            MetaGame.instance.Golds += TutorialMessages.Instance.TutorialInstructions[CurrentTutorialIndex].GoldToAdd;
            switch (exitEvent)
            {
                case EExitEvent.Next:
                    ActiveCollider(EExitEvent.Next);
                    break;
                case EExitEvent.BackButton:
                case EExitEvent.BackToMain:
                    // BackToMain steps expose the back button collider, like BackButton steps.
                    ActiveCollider(EExitEvent.BackButton);
                    break;
                case EExitEvent.OptionMenu:
                    ActiveCollider(EExitEvent.OptionMenu);
                    break;
                case EExitEvent.CustomizationMenu:
                    ActiveCollider(EExitEvent.CustomizationMenu);
                    break;
                case EExitEvent.PerformanceMenu:
                    ActiveCollider(EExitEvent.PerformanceMenu);
                    break;
                case EExitEvent.RaceMenu:
                    ActiveCollider(EExitEvent.RaceMenu);
                    break;
                case EExitEvent.ChallengesMenu:
                    ActiveCollider(EExitEvent.ChallengesMenu);
                    break;
                case EExitEvent.LeaderboardMenu:
                    ActiveCollider(EExitEvent.LeaderboardMenu);
                    break;
                case EExitEvent.FacebookSignIn:
                    break;
                case EExitEvent.StoreMenu:
                    ActiveCollider(EExitEvent.StoreMenu);
                    break;
                case EExitEvent.FuelMenu:
                    ActiveCollider(EExitEvent.FuelMenu);
                    break;
                default:
                    break;
            }
        }
        else
        {
            TutorialCompleted = true;

            windowContents.SetActive(false);
            ActiveAllColliders(true);
            print("Tutorial Completed ");
        }
    }

    /// <summary>
    /// Both coroutines start in the same frame and wait for its end, the disable-all first and the
    /// selected collider after it.
    /// </summary>
    void ActiveCollider(EExitEvent exitEventLocation)
    {
        ActiveAllColliders(false);
        StartCoroutine(ActivateSelectedCollider(exitEventLocation));
    }

    void ActiveAllColliders(bool Active)
    {
        StartCoroutine(ActivateColliders(Active));
    }

    public void Show(bool show)
    {
        windowContents.SetActive(show);
    }

    void InitializeColliders()
    {
        // GetFields returns the public fields of GarageLocationsColliders. Array fields are
        // expanded into their elements, and every other field is added as one collider.
        FieldInfo[] FieldInfos = GarageColliders.GetType().GetFields();
        AllColliders = new List<Collider>();

        foreach (var c in FieldInfos)
        {
            if (c.FieldType.IsArray)
            {
                var AllArrayColliders = c.GetValue(GarageColliders) as Collider[];

                AllColliders.AddRange(AllArrayColliders);
            }
            else
            {
                AllColliders.Add(c.GetValue(GarageColliders) as Collider);
            }
        }
    }

    void ShowTutorialInstruction(TutorialInstruction tutorialInstruction)
    {
        Show(true);
        if (lastPointer)
        {
            lastPointer.SetActive(false);
        }

        // The pointer for the current index is shown only if one is assigned, and the previous one
        // is hidden first.
        if (AllPointers[CurrentTutorialIndex])
        {
            lastPointer = AllPointers[CurrentTutorialIndex];
            lastPointer.SetActive(true);
        }

        // Steps that wait for a garage collider show only Hide; Next-type steps show Next and
        // Skip.
        if (tutorialInstruction.ExitEvent != EExitEvent.Next)
        {
            NextButton.gameObject.SetActive(false);
            SkipButton.gameObject.SetActive(false);
            HideButton.gameObject.SetActive(true);
        }
        else
        {
            NextButton.gameObject.SetActive(true);
            SkipButton.gameObject.SetActive(true);
            HideButton.gameObject.SetActive(false);
        }

        MessegeText.text = GarageManager.instance.GetWordByID(tutorialInstruction.MessageId);
        if (MetaGame.instance.LanguageSelected == (int)eLanguages.Arabic)
        {
            GameTools.FlipLines(MessegeText, MessegeText.text);
        }
    }
}
