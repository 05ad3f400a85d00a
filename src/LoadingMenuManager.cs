/*
 * Runs the loading screen. Start picks the logo and background by language and by whether this is
 * the session's first load, then loads the scene index stored in ScenesComunicator, directly in
 * the editor and through the Loading coroutine elsewhere. The coroutine holds scene activation
 * until loading nearly finishes and, on first load, waits for a tap on the background or a
 * language choice. FirstLoad is static, so OnDisable clears it and later loading screens skip the
 * wait.
 */
using UnityEngine;
using System.Collections;

public class LoadingMenuManager : MonoBehaviour
{

    public LanguageData LanguageAsset;
    public tk2dSprite Logo;
    public tk2dUIItem BackGround;
    public tk2dTextMesh LoadingText;
    public GameObject[] LoadingAnimatedSprites;
    public GameObject LanguageSelectorParent;
    public tk2dUIItem EnglishBTN;
    public tk2dUIItem ArabicBTN;

    private static bool FirstLoad = true;
    private AsyncOperation asyncOperation;
    private bool touchhereBlinking = false;
    private bool isTouched;
    private float WaitingTime = 2;

    void OnDisable()
    {
        // Removes the background handler added by ChangeSpriteToTouchTheScreen; removing a handler
        // that was never added does nothing.
        BackGround.OnClick -= BackGround_OnClick;
        FirstLoad = false;
        touchhereBlinking = false;
    }
    void BackGround_OnClick()
    {
        isTouched = true;
    }
    public string GetWordByID(int ID)
    {
        // Arabic text goes through ArabicFixer before display; any other selected language gets
        // the English text.
        if (MetaGame.instance.LanguageSelected == (int)User.Languages.Arabic)
        {
            return ArabicSupport.ArabicFixer.Fix(LanguageAsset.GetTextForID(ID, User.Languages.Arabic), false, false);
        }
        else
        {
            return LanguageAsset.GetTextForID(ID, User.Languages.English);
        }

    }
    // Use this for initialization
    void Start()
    {
        MetaGame.InitializeInstance();
        Radar.ClearDetectableList();
        if (MetaGame.instance.LanguageSelected == (int)User.Languages.Arabic)
        {
            Logo.SetSprite("arabic_nitro_logo");
        }
        else
        {
            Logo.SetSprite("NP_logo_En");
        }
        if (FirstLoad)
        {
            Logo.gameObject.SetActive(true);
            BackGround.GetComponent<tk2dBaseSprite>().SetSprite("loading_background_2");
        }
        else
        {
            Logo.gameObject.SetActive(false);
            BackGround.GetComponent<tk2dBaseSprite>().SetSprite("loading_background");
        }
        LoadingText.text = GetWordByID(94);
        foreach (GameObject item in LoadingAnimatedSprites)
        {
            if (item)
                item.SetActive(true);
        }
        // In the editor the level loads synchronously, skipping the tap prompt and language
        // selector.
        if (Application.isEditor)
            Application.LoadLevel(ScenesComunicator.DestinationSceneIndex);
        else
            StartCoroutine("Loading");
    }
    IEnumerator Loading()
    {
        asyncOperation = Application.LoadLevelAsync(ScenesComunicator.DestinationSceneIndex);
        asyncOperation.allowSceneActivation = false;
        // While allowSceneActivation is false, Unity holds progress at 0.9, so this loop waits
        // until the scene is loaded but not yet activated.
        while (asyncOperation.progress < 0.9f)
        {

            yield return new WaitForEndOfFrame();
        }
        if (FirstLoad)
        {
            // On the very first launch the language selector replaces the tap prompt and FirstRun
            // is cleared; either language button sets isTouched, which ends the wait below.
            if (!MetaGame.instance.FirstRun)
            {
                ChangeSpriteToTouchTheScreen();
            }
            else//First Time Running the game
            {
                ShowLanguageSelector();
                MetaGame.instance.FirstRun = false;
            }
            while (!isTouched)
            {
                yield return new WaitForEndOfFrame();
            }
        }
        asyncOperation.allowSceneActivation = true;

    }
    // Update is called once per frame
    void Update()
    {
        if (touchhereBlinking)
        {
            // Alpha follows cos(Time.time * 5), a period of about 1.26 s, with the cosine's -1..1
            // range passed to be mapped onto 0.25..1 for both gradient colors.
            LoadingText.color = new Color(LoadingText.color.r, LoadingText.color.g, LoadingText.color.b, GameTools.MapValueToRange(Mathf.Cos(Time.time * 5), -1, 1, 0.25f, 1f));
            LoadingText.color2 = new Color(LoadingText.color2.r, LoadingText.color2.g, LoadingText.color2.b, GameTools.MapValueToRange(Mathf.Cos(Time.time * 5), -1, 1, 0.25f, 1f));
        }
    }
    void ChangeSpriteToTouchTheScreen()
    {
        touchhereBlinking = true;
        foreach (GameObject item in LoadingAnimatedSprites)
        {
            if (item)
                item.SetActive(false);
        }

        BackGround.OnClick += BackGround_OnClick;
        LoadingText.text = GetWordByID(95);
    }
    void ShowLanguageSelector()
    {
        touchhereBlinking = false;
        foreach (GameObject item in LoadingAnimatedSprites)
        {
            if (item)
                item.SetActive(false);
        }
        LoadingText.gameObject.SetActive(false);
        LanguageSelectorParent.SetActive(true);
        EnglishBTN.OnClick += EnglishBTN_OnClick;
        ArabicBTN.OnClick += ArabicBTN_OnClick;
        
    }

    void ArabicBTN_OnClick()
    {
        isTouched = true;
        MetaGame.instance.LanguageSelected = (int)User.Languages.Arabic;
    }

    void EnglishBTN_OnClick()
    {
        isTouched = true;
        MetaGame.instance.LanguageSelected = (int)User.Languages.English;
    }
    void OnApplicationQuit()
    {
        // Sends a GA design event when the application quits during loading.
        GA.API.Design.NewEvent("Quit:Loading");
    }
}
