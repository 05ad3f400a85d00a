/*
 * Runs a sprite countdown. ActivateTicking slides the object from its hide point to its show
 * point, and Update then advances one animation frame every tickInterval, after an optional delay,
 * playing a tick sound on each step. The last counted tick pops the scale to 1.5. The next one
 * shows the GO frame, starts the drag phase through SceneManager, plays the go sound, shrinks the
 * scale back and slides the object out.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class DragRaceCountDown : MonoBehaviour
{
	[SerializeField]
	[Range(0.1f, 5.0f)]
	private float tickInterval = 1;
	
	[SerializeField]
	[Range(0, 5)]
	private float delayAfterFinishTicking = 1.5f; // after there are no ticks, delay after it vanishes
	
	[SerializeField]
	[Tooltip("Number of ticks including the GO! tick")]
	private int numberOfTicks = 4;
	
	[Range(0, 5)]
	[SerializeField]
	private float transitionInTime = 1;
	
	[Range(0, 5)]
	[SerializeField]
	private float transitionOutTime = 1;
	
	[SerializeField]
	private Vector2 hidePosition;
	[SerializeField]
	private Vector2 showPosition;
	
	
	private tk2dSpriteAnimator animator;
	private float intervalTimer;
	private bool isTicking;
	private int performedTicks;
	private float delayTimer;
	private Vector3 worldHidePosition;
	private Vector3 worldShowPosition;
	private SoundPlayer soundPlayer;
	
	private bool initialized;
	
	void Awake()
	{
		Initialize();
		soundPlayer = GetComponent<SoundPlayer>();
	}
	
	private void Initialize()
	{
		initialized = true;
		animator = GetComponent<tk2dSpriteAnimator>();
		worldHidePosition = transform.TransformPoint(hidePosition);
		worldShowPosition = transform.TransformPoint(showPosition);
		// Starts hidden until ActivateTicking runs.
		transform.position = worldHidePosition;
	}
	
	void Update()
	{
		if(isTicking)
		{
			// The delay counts down first; intervals are only timed after it ends, while the
			// slide-in tween runs alongside.
			if(delayTimer <= 0)
			{
				intervalTimer += Time.deltaTime;
				if(intervalTimer >= tickInterval)
				{
					// With numberOfTicks 4, performedTicks starts at -1 and rises 0, 1, 2, 3 over
					// four intervals. The fifth interval finishes, so with no delay and a 1 s
					// interval GO comes 5 s after activation.
					if(performedTicks + 1 == numberOfTicks) // finish ticking
					{
						// The scale returns to 1 at delayAfterFinishTicking - 0.2 (1.3 s by
						// default), just before the 1.5 s slide-out starts.
						iTween.ScaleTo( gameObject, iTween.Hash("islocal", true, "scale", new Vector3(1,1,1), "time", 0.06f, "delay", delayAfterFinishTicking - 0.2f, "easetype", iTween.EaseType.linear));
						isTicking = false;
						OnFinishTicking();
					}
					else
					{
						OnIntervalTick();
					}
					
					intervalTimer = 0;
				}
			}
			else
			{
				delayTimer -= Time.deltaTime;	
			}
		}
	}
	
	void OnValidate()
	{
		// At least one tick is kept.
		numberOfTicks = Mathf.Max(numberOfTicks, 1);
	}
	
	/// <summary>
	/// Triggers the ticking
	/// </summary>
	/// <param name="delay">Delay after triggering ticking. Use a number greater than zero when Star button is mashed</param>
	public void ActivateTicking(float delay = 0)
	{
		// Started by name, so the delay is passed as the coroutine's single argument.
		StartCoroutine("StartTicking", delay);
	}
	private IEnumerator StartTicking(float delay = 0)
	{
		if(animator == null)
		{
			animator = GetComponent<tk2dSpriteAnimator>();
		}
		
		delayTimer = delay;
		isTicking = true;
		intervalTimer = 0;
		// Tick intervals run from 0 only after this reset.
		performedTicks = -1; //-1 because there is one extra frame in the animation
		
		iTween.MoveTo(gameObject, iTween.Hash("position", worldShowPosition, "time", transitionInTime, "easetype", iTween.EaseType.linear));
		
		
		yield return new WaitForSeconds(transitionInTime);
		
	}
	
	private void OnIntervalTick()
	{
		performedTicks ++;
	
		
		// The frame index follows performedTicks, from 0 up to numberOfTicks on the GO frame.
		animator.SetFrame(performedTicks);
		
		// The last counted tick pops the scale and plays no tick sound.
		if(performedTicks == numberOfTicks - 1)
		{
			iTween.ScaleTo( gameObject, iTween.Hash("islocal", true, "scale", new Vector3(1.5f,1.5f,1.5f), "time", 0.06f, "easetype", iTween.EaseType.linear));
		}
		else
		{
			if(soundPlayer != null)
			{
				soundPlayer.DragCatagory = SoundData.Catagory_Drag.CatagoryEnum.DragReadySteadyTick;
				soundPlayer.Play(true);
			}
		}
	}
	
	private void OnHideComplete()
	{
	}

	private void OnFinishTicking()
	{
		performedTicks ++;
		
		animator.SetFrame(performedTicks);
		SceneManager.instance.StartDragPhase();
		// The slide-out waits delayAfterFinishTicking seconds and then calls OnHideComplete by
		// name.
		iTween.MoveTo(gameObject, iTween.Hash("position", worldHidePosition, "time", transitionOutTime, "delay", delayAfterFinishTicking, "oncomplete", "OnHideComplete"));
		
		if(soundPlayer != null)
		{
			soundPlayer.DragCatagory = SoundData.Catagory_Drag.CatagoryEnum.DragGo;
			soundPlayer.Play(true);
		}
	}
	
	
	
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		// Draws 4-unit markers at the hide and show points, a line between them, and an arrowhead
		// of two 0.4-unit rays at ±15° at the show point.
		Gizmos.DrawLine(transform.TransformPoint(hidePosition - new Vector2(2, 0) ), transform.TransformPoint(hidePosition + new Vector2( 2, 0)));
		Gizmos.DrawLine(transform.TransformPoint(hidePosition), transform.TransformPoint(showPosition));
		
		Vector3 rayDirection = (hidePosition - showPosition).normalized;
		Vector3 ray1 = Quaternion.Euler(0,0, 15) * rayDirection * 0.4f;
		Vector3 ray2 = Quaternion.Euler(0,0, -15) * rayDirection * 0.4f;
		
		Gizmos.DrawRay(transform.TransformPoint(showPosition), transform.TransformDirection (ray1));
		Gizmos.DrawRay(transform.TransformPoint(showPosition), transform.TransformDirection (ray2));
		
		Gizmos.DrawLine(transform.TransformPoint(showPosition - new Vector2(2,0)), transform.TransformPoint(showPosition + new Vector2( 2, 0)));
	}
}
