/*
 * Runs the in-game pause overlay. The pause button, the Escape key or loss of application focus
 * call Pause(true), which sets Time.timeScale to 0 and shows the background, and resume calls
 * Pause(false). Button handlers are attached in OnEnable and removed in OnDisable. AlreadyPaused
 * is set when the tutorial is opened from this menu, so the tutorial can call Pause(true) again
 * when it closes.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
	[SerializeField]
	private GameObject backgroundContainer;
	[SerializeField]
	private tk2dUIItem pauseButton;
	[SerializeField]
	private tk2dUIItem resumeButton;
	[SerializeField]
	private tk2dUIItem exitButton;
	[SerializeField]
	private tk2dUIItem tutorialButton;
	
	public bool isDisplayed{get;private set;}
	public bool AlreadyPaused {get;private set;}
	private SoundPlayer pauseBTNSoundPlayer;
	private SoundPlayer resumeBTNSoundPlayer;
	private SoundPlayer exitBTNSoundPlayer;
	
	private void OnEnable()
	{
		pauseButton.OnClick+=pauseButton_OnClick;
		resumeButton.OnClick+=resumeButton_OnClick;
		tutorialButton.OnClick+=tutorialButton_OnClick;
		exitButton.OnClick+=exitButton_OnClick;

		pauseBTNSoundPlayer = pauseButton.GetComponent<SoundPlayer>();
		resumeBTNSoundPlayer = resumeButton.GetComponent<SoundPlayer>();
		exitBTNSoundPlayer = exitButton.GetComponent<SoundPlayer>();

	}

	private void tutorialButton_OnClick ()
	{
		// Set before the menu is hidden, so that Tutorial.CloseWindow knows to restore the pause.
		AlreadyPaused = true;
		Pause(false);
		SceneManager.instance.Tutorial.ShowAllTutorial();
	}

	private  void OnDisable()
	{
		pauseButton.OnClick-=pauseButton_OnClick;
		resumeButton.OnClick-=resumeButton_OnClick;
		tutorialButton.OnClick-=tutorialButton_OnClick;
		exitButton.OnClick-=exitButton_OnClick;
	}

	private  void Start()
	{
		Pause(false);

	}
	private void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Pause(!isDisplayed);
		}

	}
	public void Pause(bool pause)
	{
			if(pause)
			{ 
				// No pause happens while Scoreboard.IsPlayed is true, so a pause request then does
				// nothing.
				if(!SceneManager.instance.Scoreboard.IsPlayed)
				{
				Time.timeScale = 0;
				backgroundContainer.SetActive(true);
				isDisplayed = true;
				}
			}
			else
			{
			// Unpausing has no condition and always restores normal time.
			Time.timeScale =1;
			backgroundContainer.SetActive(false);
			isDisplayed = false;
			}
	}
	private  void resumeButton_OnClick()
	{
		Pause(false);
		AlreadyPaused = false;
		if(resumeBTNSoundPlayer != null)
		{
			resumeBTNSoundPlayer.Play(true);
		}
	}
	private  void exitButton_OnClick()
	{
		// Time is restored before leaving, so the garage scene does not start frozen.
		Time.timeScale = 1;
		SceneManager.instance.GoToGarage();
		if(exitBTNSoundPlayer != null)
		{
			exitBTNSoundPlayer.Play(true);
		}
	}
	private  void pauseButton_OnClick()
	{
		Pause(true);

		if(pauseBTNSoundPlayer != null)
		{
			pauseBTNSoundPlayer.Play(true);
		}

	}
	void OnApplicationFocus(bool focusStatus)
	{
	// Only a built player pauses on focus loss; the editor does not.
	if(!focusStatus && !Application.isEditor && Application.isPlaying)
		{
		Pause(true);
		}
	}
	void OnDestroy()
	{
		// Stops a menu that is destroyed while paused from leaving the game frozen.
		Time.timeScale = 1;
	}
}
