/*
 * Spawns an indicator object under the scene's "IndicatorGroup" for the object it sits on. It
 * keeps the indicator at the player car's position, pointing horizontally toward this object, and
 * fades it in with distance. Alpha is written either to the tk2dSprite color or to a named color
 * property on the indicator's material. The static isDisplayed flag shows or hides every indicator
 * at once.
 */
using UnityEngine;

public class PlaceIndicator : MonoBehaviour
{
	public GameObject IndicatorPrefab;
	public bool UseCustomColorProperty = false;
	
	/// <summary>
	/// Shared by all instances; Update applies it to each indicator every frame.
	/// </summary>
	public static bool isDisplayed = true;
	
	private GameObject Indicator;
	private tk2dSprite IndicatorSprite;
	private Transform myTransform;
	private Transform playerTransform;
	private Material mat;

	[ShowIfBool("useCustomColorProperty", true)] public string ColorProperty = "_Color";

	/// <summary>
	/// Inner and outer distances of the fade: the indicator is fully transparent inside x and fully
	/// opaque beyond y.
	/// </summary>
	[SerializeField, MinMaxSlider(0f, 100f)] private Vector2 visibilityDistance = new Vector2(20f, 40f);

	void Start()
	{
		this.myTransform = transform;

		GameObject Indicators = GameObject.FindGameObjectWithTag("IndicatorGroup");
		this.Indicator = Instantiate(IndicatorPrefab) as GameObject;
		this.Indicator.transform.parent = Indicators.transform;
		this.IndicatorSprite = this.Indicator.GetComponentInChildren<tk2dSprite>();

		// h4x - setup health coloring
		HealthColorOverlay hcolor = this.Indicator.GetComponentInChildren<HealthColorOverlay>();
		if (hcolor)
		{
			hcolor.InitializeCar(this.GetComponent<CarInfo>());
		}
		Renderer render = Indicator.GetComponentInChildren<Renderer>();
		if (render)
			mat = render.material;
	}

	void UpdateIndicator()
	{
		GameObject player = SceneManager.instance.PlayerCar;

		// Reads the current color first so that only alpha changes below.
		Color currentColor = Color.white;
		if (!UseCustomColorProperty)
			currentColor = this.IndicatorSprite.color;
		else if (mat)
			currentColor = mat.GetColor(ColorProperty);
		
		if (player != null)
		{
			if (this.playerTransform == null)
			{
				this.playerTransform = player.transform;
			}
			
			this.Indicator.transform.position = this.playerTransform.position;
			
			Vector3 displacement = (this.myTransform.position - this.playerTransform.position).normalized;
			// Zeroing y keeps the indicator level when this object is above or below the player.
			displacement.y = 0;
			this.Indicator.transform.rotation = Quaternion.LookRotation(displacement, Vector3.up);
			
			float distance = (this.playerTransform.position - this.myTransform.position).sqrMagnitude;
			float distanceDif = distance - visibilityDistance.x * visibilityDistance.x;

			// Interpolates on squared distances. With the default 20 and 40 and a real distance of
			// 30, alpha is (900 - 400) / (1600 - 400) ≈ 0.42.
			float distanceRatio = Mathf.Clamp01(distanceDif / (visibilityDistance.y * visibilityDistance.y - visibilityDistance.x * visibilityDistance.x));

			if (!UseCustomColorProperty)
			{
				this.IndicatorSprite.color = new Color(currentColor.r, currentColor.g, currentColor.b, distanceRatio);
			}
			else if (mat)
			{
				mat.SetColor(ColorProperty, new Color(currentColor.r, currentColor.g, currentColor.b, distanceRatio));
			}
		}
		else
		{
			// Without a player car, the indicator is made fully transparent.
			if (!UseCustomColorProperty)
			{
				this.IndicatorSprite.color = new Color(currentColor.r, currentColor.g, currentColor.b, 0);
			}
			else if (mat)
			{
				mat.SetColor(ColorProperty, new Color(currentColor.r, currentColor.g, currentColor.b, 0));
			}
			
		}
	}

	void OnDestroy()
	{
		if (this.Indicator != null)
		{
			// The indicator lives under the indicator group rather than under this object, so it
			// has to be destroyed explicitly.
			GameObject.Destroy(this.Indicator);
		}
	}

	void Update()
	{
		if (this.Indicator != null)
		{
			this.Indicator.SetActive(isDisplayed);
		}
		
		if (isDisplayed)
		{
			this.UpdateIndicator();
		}
	}
}
