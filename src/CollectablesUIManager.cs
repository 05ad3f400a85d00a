/*
 * Flies a spawned icon from a start point to one of four HUD counters (Repair, Silver, Gold,
 * Kills) and then adds its amount to that counter. Each Add method queues the amount in that
 * kind's CollectableData, works out start and target points on this object's z plane in HUD-camera
 * space, and calls CreateUICollectable. CreateUICollectable spawns the prefab, applies any
 * one-shot size or position override, pops it in with a scale tween and moves it to the counter.
 * When the move tween completes, iTween calls the matching OnComplete method, which dequeues an
 * amount, passes it to BonusUIManager.AddBonus and destroys the icon. The SetCustom overrides are
 * used by the next icon of any kind, so they belong directly before the Add call they are meant
 * for.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CollectablesUIManager : MonoBehaviour
{
	#region inspector vars
	[System.Serializable]
	public class CollectableData
	{
		public BonusUIManager UI_Item;			// BonusUIManager refrence from the hud
		public GameObject UI_Prefab;			// prefab spawned and animated towards UI_Item
		public TweenData TweenSettings;			// iTween data settings

		/// <summary>
		/// Each Add call enqueues one amount and each completed flight dequeues one, so the queue
		/// holds the amounts of icons still in the air, oldest first.
		/// </summary>
		[HideInInspector]
		public Queue<int> QueuedBonuses = new Queue<int>();	// Queued bonuses before a UI_Item is ready to recive the new value

		[System.Serializable]
		public class TweenData
		{
			/// <summary>
			/// Time is the flight duration, PopoutTime is the scale-in duration, and Delay holds
			/// the icon in place before the flight starts. Both tweens begin when the icon is
			/// created.
			/// </summary>
			[Range(0.0f, 10.0f)]	public float Time			= 1;
			[Range(0.0f, 10.0f)]	public float PopoutTime		= 0.25f;
			[Range(0.0f, 10.0f)]	public float Delay			= 1;
			public iTween.EaseType EaseType						= iTween.EaseType.linear;
			[Space(15.0f)]
			public Vector3 StartLocalPosition					= new Vector3(0, 0, 0);

			public Color GizmoColor								= Color.cyan;
			[Range(0.10f, 1.0f)]
			public float GizmoSize								= 0.5f;
		}
	}

	/// <summary>
	/// Each of the four kinds needs UI_Item and UI_Prefab assigned before its Add method is called.
	/// </summary>
	public CollectableData Repair, Silver, Gold, Kills;
	#endregion

	#region private / hidden vars
	/// <summary>
	/// One-shot overrides: the flags are cleared when the next icon is created.
	/// </summary>
	private bool nextSizeIsCustom = false;
	private bool nextHudPositionIsCustom = false;

	private Vector3 nextSize = Vector3.zero;
	/// <summary>
	/// When null, a custom size leaves the text scale as the prefab has it.
	/// </summary>
	private Vector3? nextTextSize = null;
	private Vector3 nextHudPosition;

	private Camera hudCam = null;
	#endregion


	void Start()
	{
		// The HUD camera turns screen points back into HUD-space positions.
		hudCam = tk2dCamera.Instance.camera;
	}

	void Update()
	{

	}

	void OnDrawGizmosSelected()
	{
		// Marks the default start point of each kind in the editor, in its own colour and size.
		Gizmos.color = Repair.TweenSettings.GizmoColor;
		Gizmos.DrawWireSphere(transform.TransformPoint(Repair.TweenSettings.StartLocalPosition), Repair.TweenSettings.GizmoSize);

		Gizmos.color = Silver.TweenSettings.GizmoColor;
		Gizmos.DrawWireSphere(transform.TransformPoint(Silver.TweenSettings.StartLocalPosition), Silver.TweenSettings.GizmoSize);

		Gizmos.color = Gold.TweenSettings.GizmoColor;
		Gizmos.DrawWireSphere(transform.TransformPoint(Gold.TweenSettings.StartLocalPosition), Gold.TweenSettings.GizmoSize);

		Gizmos.color = Kills.TweenSettings.GizmoColor;
		Gizmos.DrawWireSphere(transform.TransformPoint(Kills.TweenSettings.StartLocalPosition), Kills.TweenSettings.GizmoSize);
	}

	#region public funcs
	public void SetCustomSizeForNextItem(Vector3 size, Vector3? textSize = null)
	{
		nextSizeIsCustom = true;
		nextSize = size;
		nextTextSize = textSize;
	}

	public void SetCustomHudPositionForNextItem(Vector3 hudPosition)
	{
		nextHudPositionIsCustom = true;
		nextHudPosition = hudPosition;
		// Moves the point onto this object's z plane so the icon sits at the HUD's depth.
		nextHudPosition.z = transform.position.z;
	}

	public void SetCustomWorldPositionForNextItem(Vector3 worldPosition)
	{
		nextHudPositionIsCustom = true;
		// The world point is projected to the screen through the scene camera, then back into HUD
		// space through hudCam. The icon then appears over the object it came from.
		Vector3 screenPoint = SceneManager.instance.CurrentCamera.WorldToScreenPoint(worldPosition);
		nextHudPosition = hudCam.ScreenToWorldPoint(screenPoint);
		nextHudPosition.z = transform.position.z;
	}

	// will animate an icon to the HUDs bonus ui element, after the icon finishes it will
	//  destroy and increment the UI.
	public void AddRepair(int amount, Vector3? worldPosition = null)
	{
		// The amount must be queued before CreateUICollectable, which labels the icon with the
		// newest queued amount.
		Repair.QueuedBonuses.Enqueue(amount);

		Vector3 targetPosition = Repair.UI_Item.transform.position;
		// Flattens the target onto this object's z so the flight stays on the HUD plane.
		targetPosition.z = transform.position.z;

		Vector3 startPosition = Vector3.zero;
		if(worldPosition != null)
		{
			// Same projection as SetCustomWorldPositionForNextItem, but it sets only this icon's
			// start point.
			Vector3 worldScreenPoint = SceneManager.instance.CurrentCamera.WorldToScreenPoint((Vector3)worldPosition);
			startPosition = hudCam.ScreenToWorldPoint(worldScreenPoint);
			startPosition.z = transform.position.z;
		}
		else
			startPosition = transform.TransformPoint(Repair.TweenSettings.StartLocalPosition);

		CreateUICollectable(Repair, startPosition, targetPosition, "OnCompleteRepair");
	}

	// will animate an icon to the HUDs bonus ui element, after the icon finishes it will
	//  destroy and increment the UI.
	public void AddSilver(int amount, Vector3? worldPosition = null)
	{
		Silver.QueuedBonuses.Enqueue(amount);

		Vector3 targetPosition = Silver.UI_Item.transform.position;
		targetPosition.z = transform.position.z;

		Vector3 startPosition = Vector3.zero;
		if(worldPosition != null)
		{
			Vector3 worldScreenPoint = SceneManager.instance.CurrentCamera.WorldToScreenPoint((Vector3)worldPosition);
			startPosition = hudCam.ScreenToWorldPoint(worldScreenPoint);
			startPosition.z = transform.position.z;
		}
		else
			startPosition = transform.TransformPoint(Silver.TweenSettings.StartLocalPosition);

		CreateUICollectable(Silver, startPosition, targetPosition, "OnCompleteSilver");
	}

	// will animate an icon to the HUDs bonus ui element, after the icon finishes it will
	//  destroy and increment the UI.
	public void AddGold(int amount, Vector3? worldPosition = null)
	{
		Gold.QueuedBonuses.Enqueue(amount);

		Vector3 targetPosition = Gold.UI_Item.transform.position;
		targetPosition.z = transform.position.z;

		Vector3 startPosition = Vector3.zero;
		if(worldPosition != null)
		{
			Vector3 worldScreenPoint = SceneManager.instance.CurrentCamera.WorldToScreenPoint((Vector3)worldPosition);
			startPosition = hudCam.ScreenToWorldPoint(worldScreenPoint);
			startPosition.z = transform.position.z;
		}
		else
			startPosition = transform.TransformPoint(Gold.TweenSettings.StartLocalPosition);

		CreateUICollectable(Gold, startPosition, targetPosition, "OnCompleteGold");
	}

	// will animate an icon to the HUDs bonus ui element, after the icon finishes it will
	//  destroy and increment the UI.
	public void AddKills(int amount, Vector3? worldPosition = null)
	{
		Kills.QueuedBonuses.Enqueue(amount);

		Vector3 targetPosition = Kills.UI_Item.transform.position;
		targetPosition.z = transform.position.z;

		Vector3 startPosition = Vector3.zero;
		if(worldPosition != null)
		{
			Vector3 worldScreenPoint = SceneManager.instance.CurrentCamera.WorldToScreenPoint((Vector3)worldPosition);
			startPosition = hudCam.ScreenToWorldPoint(worldScreenPoint);
			startPosition.z = transform.position.z;
		}
		else
			startPosition = transform.TransformPoint(Kills.TweenSettings.StartLocalPosition);

		CreateUICollectable(Kills, startPosition, targetPosition, "OnCompleteKills");
	}
	#endregion

	#region private funcs
	void OnCompleteRepair(GameObject item)
	{
		// Dequeue takes the oldest amount. Icons of one kind share the same delay and duration, so
		// they complete in the order they were created.
		Repair.UI_Item.AddBonus(Repair.QueuedBonuses.Dequeue());

		// The icon arrives here through oncompleteparams.
		Destroy(item);
	}

	void OnCompleteSilver(GameObject item)
	{
		Silver.UI_Item.AddBonus(Silver.QueuedBonuses.Dequeue());
		
		Destroy(item);
	}

	void OnCompleteGold(GameObject item)
	{
		Gold.UI_Item.AddBonus(Gold.QueuedBonuses.Dequeue());
		
		Destroy(item);
	}

	void OnCompleteKills(GameObject item)
	{
		Kills.UI_Item.AddBonus(Kills.QueuedBonuses.Dequeue());
		
		Destroy(item);
	}

	void CreateUICollectable(CollectableData data, Vector3 startPosition, Vector3 targetPosition, string  tweenCallback)
	{
		// The icon is created in world space at startPosition.
		GameObject item = (GameObject)Instantiate(data.UI_Prefab, startPosition, Quaternion.identity);
		if(item)
		{
			tk2dBaseSprite tkSprite = item.GetComponent<tk2dBaseSprite>();
			tk2dTextMesh textMesh = item.GetComponentInChildren<tk2dTextMesh>();

			//	Custom Size Settings
			if(nextSizeIsCustom)
			{
				// Cleared before the component checks, so the override is used up even if the
				// prefab has neither sprite nor text.
				nextSizeIsCustom = false;
				if(tkSprite)
				{
					tkSprite.scale = nextSize;
					if(textMesh)
					{
						// The text is rescaled only when a text size was given. A prefab with no
						// sprite applies nextSize to its text instead.
						if(nextTextSize != null)
							textMesh.scale = nextTextSize.Value;
					}
				}
				else if(textMesh)
				{
					textMesh.scale = nextSize;
				}
			}
			if(textMesh)
			{
				// Shows the amount just queued for this icon; the completion callbacks remove the
				// oldest one.
				textMesh.text = data.QueuedBonuses.ToArray()[data.QueuedBonuses.Count - 1].ToString();
			}

			// The position override is applied after parenting, so it replaces the start point
			// computed by the Add method.
			item.transform.parent = transform;

			if(nextHudPositionIsCustom)
			{
				nextHudPositionIsCustom = false;
				item.transform.position = nextHudPosition;
			}
					
			// The transform scale, as set by the prefab and parenting, is the size the pop tween
			// grows to from zero.
			Vector3 normalScale = item.transform.localScale;
			item.transform.localScale = Vector3.zero;

			Hashtable scaleHash = iTween.Hash("scale", normalScale,
			                                  "easetype", iTween.EaseType.easeOutElastic,
			                                  "time", data.TweenSettings.PopoutTime); 
			
			Hashtable moveHash = iTween.Hash("position", targetPosition,
			                                 "easetype", data.TweenSettings.EaseType,
			                                 "delay", data.TweenSettings.Delay,
			                                 "time", data.TweenSettings.Time,
			                                 "oncomplete", tweenCallback, 
			                                 "oncompleteparams", item,
			                                 "oncompletetarget", gameObject);
						
			// Both tweens start together. With the default 0.25 s pop and 1 s delay, the icon
			// finishes popping in and then waits before it flies.
			iTween.ScaleTo(item, scaleHash);
			iTween.MoveTo(item, moveHash);
		}
	}
	#endregion

}
