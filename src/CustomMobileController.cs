/*
 * Routes touch input to the car according to the race phase. Each frame, Update reapplies which of
 * PunchControl or DragControl is enabled and which UI controls the player sees. In Battle it
 * steers the CarController with the thumb, drives with the paddle or reverse buttons, and fires
 * the glove. In the other phases it steers with the thumb unless DragControl overrides it, and
 * accelerates with DragControl's value.
 */
using UnityEngine;

public enum RacePhase {Drag, Battle, Result}

public class CustomMobileController : MonoBehaviour {
	
	public RacePhase PlayingPhase{get; private set;}
	
	// Use this for initialization
	void Start () 
	{
		car = GetComponent<CarController>();
		carInfo = GetComponent<CarInfo>();
		punchController = GetComponent<PunchControl>();
		dragController = GetComponent<DragControl>();
		
		PlayingPhase = RacePhase.Drag;
		// Start fixes the phase at Drag. SetPlayingPhase changes it later.
		UpdateControlAccordingToPlayingPhase();
	}
	
	void OnDisable()
	{
	}
	
	public void SetPlayingPhase(RacePhase newPhase, bool updateInstantly = false)
	{
		PlayingPhase = newPhase;
		
		// Without updateInstantly, the next Update applies the new controls, since Update
		// reapplies them every frame.
		if (updateInstantly)
		{
			UpdateControlAccordingToPlayingPhase();
		}
		
		// Hacky way to access gloves cannon
		if (punchController.GlovesCannon != null)
		{
			// The glove cannon is active only in Battle; Drag and Result both turn it off.
			if (newPhase == RacePhase.Battle)
			{
				punchController.GlovesCannon.Activate(false);
			}
			else 
			{
				punchController.GlovesCannon.Deactivate();
			}
		}
	}
	
	void UpdateControlAccordingToPlayingPhase()
	{
		if (PlayingPhase == RacePhase.Drag)
		{
			punchController.enabled = false;
			dragController.enabled = true;
			
			if (!carInfo.IsAICar) 
			{		
                if (reverseBTN != null) reverseBTN.gameObject.SetActive(false);
                if (paddleBTN != null) paddleBTN.gameObject.SetActive(true);
                if (punchBTN != null) punchBTN.gameObject.SetActive(false);
                if (miniMap != null) miniMap.gameObject.SetActive(false); 
			}
		}
		else
		{
			punchController.enabled = true;
			dragController.enabled = false;
			
			if (!carInfo.IsAICar) 
			{					
                if (reverseBTN != null) reverseBTN.gameObject.SetActive(true);
                if (paddleBTN != null) paddleBTN.gameObject.SetActive(true); 
                if (punchBTN != null) punchBTN.gameObject.SetActive(true);
                if (miniMap != null) miniMap.gameObject.SetActive(true); 
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		UpdateControlAccordingToPlayingPhase();
		
		if (PlayingPhase == RacePhase.Battle)
		{
			// AI cars and stunned player cars get no Move call from here in Battle.
			if (!carInfo.IsAICar && !carInfo.IsStunned)
			{	
				if (punchBTN != null && carInfo.GloveCannon != null && punchBTN.IsPressed)
				{
					carInfo.GloveCannon.LaunchGlove();
				}
				
				float paddle = 0f;
				if (paddleBTN != null && paddleBTN.IsPressed)
				{
					paddle = 1f;
				}
				
				// Reverse is checked after the paddle, so reverse wins when both are pressed.
				if (reverseBTN != null && reverseBTN.IsPressed)
				{
					paddle = -1f;
				}
	
				// Without a thumb control, Move is not called in Battle, even with a button held.
				if (horizontalThumb != null)
				{
					car.Move(horizontalThumb.Output, paddle);
				}
			}
		}
		else
		{
			float horizontal = 0;
			
			if (horizontalThumb != null)
			{
				horizontal = horizontalThumb.Output;
			}
			
			if (paddleBTN != null && paddleBTN.IsPressed)
			{
				// Pressing only raises Acceleration to 1. Releasing the button does not lower it
				// here, so DragControl's own value applies otherwise.
				dragController.Acceleration = 1f;
			}
			
			// Any value other than -999 replaces the thumb steering.
			if (dragController.OverridenSteer != -999f)
			{
				horizontal = dragController.OverridenSteer;
			}
			
			// This branch also runs for AI cars and in the Result phase.
			car.Move(horizontal, dragController.Acceleration);
		}
	}
	
	public void OnEnterArena()
	{
		
	}
	
	/// <summary>
	/// Any control passed as null is skipped by the null checks in Update and
	/// UpdateControlAccordingToPlayingPhase.
	/// </summary>
	public void SetControllerButtons( TouchController horizontalBTN, CarPaddles reverseBTN, CarPaddles paddleBTN, CarPaddles punchBTN, MiniMap miniMap)
	{
		horizontalThumb = horizontalBTN;
		this.reverseBTN = reverseBTN;
		this.punchBTN = punchBTN;
		this.miniMap = miniMap;
		this.paddleBTN = paddleBTN;
	}
	
	private TouchController horizontalThumb;
	private CarPaddles reverseBTN;
	private CarPaddles paddleBTN;
	private CarPaddles punchBTN;
	private MiniMap miniMap;
	private CarController car;
	private PunchControl punchController;
	private DragControl dragController;
	private CarInfo carInfo;
}
