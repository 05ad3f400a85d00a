/*
 * Shows unlocked achievements one at a time. The unlock event queues each achievement with its
 * tier index. Update plays the front entry once the delay has elapsed and nothing is playing.
 * iTween callbacks then move the feedback image to the target, hold it, move it back, and finally
 * dequeue both queues together so they stay in step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementsViewer : MonoBehaviour
{
	#region Fields
	[Range(0,10)]
	public float StayTime = 3;

	[Range(0, 10)]
	public float DelayBetweenAchievements = 1;

	public TransitionSettings EaseIn;
	public TransitionSettings EaseOut;

	[System.Serializable]
	public class TransitionSettings
	{
		[Range(0, 3)]
		public float EaseTime = 0.2f;
		public iTween.EaseType EaseType = iTween.EaseType.linear;
	}

	public Transform TargetTransform;

	public GameObject EffectPrefab;
	public GameObject FeedbackTemplate;

	private Queue<AchievementInfo.AchievementData> achievementsQueue;
	private Queue<int> tierIndexQueue;
	private AchievementImage feedBackImage;
	private ParticleSystem feedBackParticles;

	private float delayTimer;
	/// <summary>
	/// Set while an achievement is on screen, from the start of the move-in to the end of the
	/// move-out.
	/// </summary>
	private bool isPlaying;
	#endregion

	#region MonoBehaviour Event Methods
	// Use this for initialization
	void Start()
	{
		achievementsQueue = new Queue<AchievementInfo.AchievementData>(10);
		tierIndexQueue = new Queue<int>(10);

		if (FeedbackTemplate)
		{
			// The feedback image is spawned at this object's position and parented to it, so the
			// move-out tween to transform.position brings it home.
			var temp = Instantiate(FeedbackTemplate, transform.position, Quaternion.identity) as GameObject;
			if (temp)
			{
				temp.transform.parent = this.transform;
				feedBackImage = temp.GetComponent<AchievementImage>();
			}
		}
		if (EffectPrefab)
		{
			var temp = Instantiate(EffectPrefab, transform.position, Quaternion.identity) as GameObject;
			if (temp)
			{
				feedBackParticles = temp.particleSystem;
			}
		}
	}

	void OnDrawGizmos()
	{
		//draw arrow
		Gizmos.color = Color.red;
		if (TargetTransform != null)
		{
			DrawArrow.ForGizmo(transform.position, TargetTransform.position - transform.position, Vector3.forward, 0.5f, 20);
		}
	}
	
	void OnEnable() 
	{
		AchievementManager.Instance.AchievementUnlockedDelegate += OnAchievementUnlocked;
	}
	
	void OnDisable() 
	{
		AchievementManager.Instance.AchievementUnlockedDelegate -= OnAchievementUnlocked;
	}

	// Update is called once per frame
	void Update()
	{
		if(delayTimer > 0)
		{
			delayTimer -= Time.deltaTime;
		}
		else
		{
			if(!isPlaying)
			{
				if(achievementsQueue.Count>0)
				{
					PlayFirstAchievementInQueue();
				}
			}
		}
	}
	#endregion
	
	#region Class Methods
	private void PlayFirstAchievementInQueue()
	{
		// Peek rather than Dequeue: the entry stays queued until OnAchievementTransitionEnd
		// removes it.
		var firstAchievement = achievementsQueue.Peek();
		var tierIndex = tierIndexQueue.Peek();

		if (firstAchievement.IsOneTierAchievement())
		{
			feedBackImage.Text = string.Empty;
		}
		else
		{
			// For multi-tier achievements the caption is the value of the tier at the queued
			// index.
			AchievementInfo.AchievementTier currentTier = firstAchievement.GetElements()[tierIndex];
			feedBackImage.Text = currentTier.Value.ToString();
		}

		feedBackImage.SpriteName = firstAchievement.IconName;

		isPlaying = true;
		// The tween calls OnAchievementTransitionStart on this object when it begins and
		// OnAchievementTransitionStay when it arrives, both by method name.
		iTween.MoveTo(feedBackImage.gameObject, iTween.Hash("position", TargetTransform.position, "time", EaseIn.EaseTime, "easetype", EaseIn.EaseType,
		                                                    "onstart", "OnAchievementTransitionStart", "onstarttarget", this.gameObject, "oncomplete", "OnAchievementTransitionStay", "oncompletetarget", this.gameObject));
	}

	void OnAchievementUnlocked(AchievementInfo.AchievementData achievement, int tierIndex)
	{
		GameTools.Print("Achievement Unlocked - " + achievement.Title);
		
		achievementsQueue.Enqueue(achievement);
		tierIndexQueue.Enqueue(tierIndex);
	}

	void OnAchievementTransitionStart()
	{
		if (feedBackParticles)
		{
			feedBackParticles.Play(true);
		}
	}

	void OnAchievementTransitionEnd()
	{
		achievementsQueue.Dequeue();
		tierIndexQueue.Dequeue();

		// Example: with DelayBetweenAchievements of 1, the next queued achievement starts about
		// one second after this one returns.
		delayTimer = DelayBetweenAchievements;
		isPlaying = false;
	}

	void OnAchievementTransitionStay()
	{
		// StayTime is used as the tween's delay, so the image rests at the target that long before
		// easing back; arrival calls OnAchievementTransitionEnd.
		iTween.MoveTo(feedBackImage.gameObject, iTween.Hash("position", transform.position, "delay", StayTime, "time", EaseOut.EaseTime, "easetype", EaseOut.EaseType,
		                                                    "oncomplete", "OnAchievementTransitionEnd", "oncompletetarget", this.gameObject));
	}
	#endregion
}
