/*
 * Shows paged tutorials. Each Show method fills DisplayedPage with the drag-race pages, the
 * battle-arena pages or both, shows the first page, scales the window open and schedules a time
 * freeze. Next and Previous hide the current page, move CurrentPage within the list and switch
 * between the Next and Done buttons. Done or Close scale the window down and resume time, and
 * pause again when the tutorial was opened from the pause menu. The OnValidate flags let the three
 * Show methods be triggered from the inspector.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tutorial : MonoBehaviour 
{
	public bool ShowRaceTutorial;
	public bool ShowBattleTutorial;
	public bool ShowAllTutorials;

	public tk2dUIItem NextButton;
	public tk2dUIItem DoneButton;
	public tk2dUIItem PreviousButton;
	public tk2dUIItem CloseTutorial;
	public GameObject BackGround;

	public GameObject[] DragRacePages;
	public GameObject[] BattleArenaPages;

	List<GameObject> DisplayedPage = new List<GameObject>(10);
	int CurrentPage; 

	void OnEnable()
	{
		NextButton.OnClick+=NextButton_OnClick;
		PreviousButton.OnClick+=PreviousButton_OnClick;
		CloseTutorial.OnClick+=CloseTutorial_OnClick;
		DoneButton.OnClick+=DoneButton_OnClick;

		// Previous is hidden only on the first page, and the Next/Done pair is reset to Next each
		// time the object is enabled.
		if(CurrentPage == 0)
		{
			PreviousButton.gameObject.SetActive(false);
		}

		NextButton.gameObject.SetActive(true);
		DoneButton.gameObject.SetActive(false);

	}
	void CloseTutorial_OnClick ()
	{
		CloseWindow();
	}
	void OnDisable()
	{
		NextButton.OnClick-=NextButton_OnClick;
		PreviousButton.OnClick-=PreviousButton_OnClick;
		DoneButton.OnClick-=DoneButton_OnClick;
		CloseTutorial.OnClick-=CloseTutorial_OnClick;

	}

	void DoneButton_OnClick ()
	{
		CloseWindow();
	}
	void PreviousButton_OnClick ()
	{
		DisplayedPage[CurrentPage].SetActive(false);
		// Clamped at 0, so on the first page the same page is hidden and shown again.
		CurrentPage = Mathf.Max(CurrentPage - 1,0);
		DisplayedPage[CurrentPage].SetActive(true);

		// Leaving the last page swaps Done back to Next.
		if(CurrentPage < DisplayedPage.Count-1)
		{
			NextButton.gameObject.SetActive(true);
			DoneButton.gameObject.SetActive(false);
		}
		if(CurrentPage == 0)
		{
			PreviousButton.gameObject.SetActive(false);
		}
		else {
			PreviousButton.gameObject.SetActive(true);
		}
	}

	void NextButton_OnClick ()
	{
		DisplayedPage[CurrentPage].SetActive(false);
		// Clamped at the last index: with 5 pages, Next on page 4 stays on page 4.
		CurrentPage = Mathf.Min(CurrentPage + 1,DisplayedPage.Count-1);
		DisplayedPage[CurrentPage].SetActive(true);

		if(CurrentPage == DisplayedPage.Count-1)
		{
			NextButton.gameObject.SetActive(false);
			DoneButton.gameObject.SetActive(true);
		}
		PreviousButton.gameObject.SetActive(true);
	}
	void OpenWindow()
	{
		// ignoretimescale lets the tween run while Time.timeScale is 0.
		iTween.ScaleTo(gameObject,iTween.Hash("scale",Vector3.one,"islocal",true,"time",0.5f,"ignoretimescale",true,"easetype",iTween.EaseType.easeOutQuart));
	}
	void CloseWindow()
	{
			iTween.ScaleTo(gameObject,iTween.Hash("scale",Vector3.zero,"islocal",true,"time",0.5f,"ignoretimescale",true,"easetype",iTween.EaseType.easeInQuart,"oncomplete","OnHide"));
			// Time is resumed at once, and a freeze still pending from the opening is cancelled. If
			// the tutorial was opened from the pause menu, Pause(true) freezes time again and shows
			// the menu.
			CancelInvoke("FreezeTime");
			Time.timeScale = 1;

			if(SceneManager.instance.PauseMenu.AlreadyPaused)
			{
			SceneManager.instance.PauseMenu.Pause(true);
			}
	}



	/// <summary>
	/// Called by the closing tween's oncomplete, after the window has shrunk to zero.
	/// </summary>
	void OnHide()
	{
		BackGround.SetActive(false);

		DisplayedPage[CurrentPage].SetActive(false);
		PreviousButton.gameObject.SetActive(false);
	}
	public void ShowDragRaceTutorial()
	{
		ResetButtons();
		BackGround.SetActive(true);
		OpenWindow();

		CurrentPage = 0;
		DisplayedPage.Clear();
		DisplayedPage.AddRange(DragRacePages);
		DisplayedPage[CurrentPage].SetActive(true);
		// Invoke runs on scaled time, so FreezeTime only fires once time runs, unless the window
		// is closed first. The opening tween starts first and keeps going after the freeze.
		Invoke("FreezeTime",0.1f);

		DoneButton.gameObject.SetActive(false);

	}
	public void ShowBattleArenaTutorial()
	{
		ResetButtons();
		BackGround.SetActive(true);
		OpenWindow();

		CurrentPage = 0;
		DisplayedPage.Clear();
		DisplayedPage.AddRange(BattleArenaPages);

		DisplayedPage[CurrentPage].SetActive(true);
		Invoke("FreezeTime",0.1f);
	}
	public void ShowAllTutorial()
	{
		ResetButtons();
		BackGround.SetActive(true);
		OpenWindow();

		CurrentPage = 0;
		DisplayedPage.Clear();
		DisplayedPage.AddRange(DragRacePages);
		// Race pages come first and battle pages follow, so Next runs straight from one set into
		// the other.
		DisplayedPage.AddRange(BattleArenaPages);

		DisplayedPage[CurrentPage].SetActive(true);
		Invoke("FreezeTime",0.1f);

	}
	void ResetButtons()
	{
		// Zero scale is the starting point for the scale-up tween in OpenWindow.
		transform.localScale = Vector3.zero;
		PreviousButton.gameObject.SetActive(false);
		NextButton.gameObject.SetActive(true);
		DoneButton.gameObject.SetActive(false);
	}
	void FreezeTime()
	{
		Time.timeScale = 0;
	}
	void Start()
	{
	}
	
	/// <summary>
	/// Each flag is cleared as soon as it is seen, so ticking it in the inspector runs its Show
	/// method once.
	/// </summary>
	void OnValidate()
	{
		if(ShowRaceTutorial)
		{
			ShowRaceTutorial = false;
			ShowDragRaceTutorial();
		}
		if(ShowBattleTutorial)
		{
			ShowBattleTutorial = false;
			ShowBattleArenaTutorial();
		}
		if(ShowAllTutorials)
		{
			ShowAllTutorials = false;
			ShowAllTutorial();
		}
	}
}
