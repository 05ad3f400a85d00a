/*
 * Places an arrow sprite at fraction Progress along a curved path and turns it along the curve,
 * and also pulses a glow and swaps between two bar backgrounds. The spline is built from the
 * path's local nodes in Start, or lazily in UpdateProgress when OnValidate runs before Start.
 * Update pulses the glow alpha and reapplies the progress every frame, so a new Progress value
 * shows on the next frame. The arrow's last position and tangent are kept for the selection gizmo.
 */
using UnityEngine;

public class CurvedProgressBar : MonoBehaviour
{
	#region inspector vars
	[SerializeField]				private tk2dBaseSprite barSprite;
	[SerializeField]				private tk2dBaseSprite alternateBarSprite;
	[SerializeField]				private tk2dBaseSprite glowSprite;
	[SerializeField]				private tk2dBaseSprite arrowSprite;
	[SerializeField]				private iTweenPath curve;			// Vector3 curve path
	/// <summary>
	/// 0 is the start of the curve and 1 is its end.
	/// </summary>
	[Range(0,1)]		public float Progress		= 1;				// Current distance along the curve (0 - 1)
	
	/// <summary>
	/// Multiplies time inside the cosine. At 5, one pulse lasts 2π/5, about 1.26 s.
	/// </summary>
	public float GlowSpeed			= 5;
	#endregion
	#region private vars
	private GameTools.CRSpline spline;
	private bool isGlowVisible = false;
	private bool isAlternateBackground = false;
	#endregion


	private Vector3 debugPos;		// debug
	private Vector3 debugTan;		// debug

	#region init functions
	void Start()
	{
		// Built from local nodes, so each sample is converted through the curve's transform.
		spline = new GameTools.CRSpline(GameTools.CRSpline.PathControlPointGenerator(curve.localNodes.ToArray()));
	}

	void OnValidate()
	{
		UpdateProgress();
	}

	void Update()
	{
		if(isGlowVisible)
		{
			// Maps the cosine from [-1, 1] to an alpha in [0, 1]. Real time keeps the pulse
			// running when the time scale is zero.
			float glowValue = GameTools.MapValueToRange(Mathf.Cos(Time.realtimeSinceStartup * GlowSpeed), -1, 1, 0, 1);
			glowSprite.color = new Color(glowSprite.color.r, glowSprite.color.g, glowSprite.color.b, glowValue);
		}
		
		UpdateProgress();
	}

	/// <summary>
	/// Loads and updates the arrow position based off of the progress
	/// </summary>
	void UpdateProgress()
	{
		if(spline == null)
		{
			// Without an assigned curve there is nothing to sample.
			if(curve == null)
				return;

			spline = new GameTools.CRSpline(GameTools.CRSpline.PathControlPointGenerator(curve.localNodes.ToArray()));
		}

		// The spline is sampled in the curve's local space, then its point and tangent are moved
		// into world space.
		Vector3 objectPos = curve.transform.TransformPoint(spline.Interp(Progress));
		Vector3 objectLookAt = curve.transform.TransformDirection(spline.GetTangent(Progress));

		debugPos = objectPos;
		debugTan = objectLookAt;

		if(arrowSprite != null && barSprite != null)
		{
			// Crossing the bar's forward axis with the tangent gives an up vector across the
			// curve. LookRotation then keeps the arrow facing the bar's forward axis, with its up
			// axis at right angles to the path.
			Vector3 rotationCross = Vector3.Cross(barSprite.transform.forward, objectLookAt);
			arrowSprite.transform.position = objectPos;
			arrowSprite.transform.rotation = Quaternion.LookRotation(barSprite.transform.forward, rotationCross);
			// Resets local z to 0 so the arrow stays flat on its parent's plane.
			arrowSprite.transform.localPosition = new Vector3(arrowSprite.transform.localPosition.x, arrowSprite.transform.localPosition.y, 0);
		}
	}
	#endregion


	#region public funcs
	/// <summary>
	/// used to turn the progress bars glow on or off
	/// </summary>
	/// <param name="visibility"></param>
	public void SetGlowVisibility(bool visibility)
	{
		// Acts only on a change, turning the glow object on or off.
		if(visibility != isGlowVisible)
		{
			isGlowVisible = visibility;
			if(glowSprite != null)
				glowSprite.gameObject.SetActive(visibility);
		}
	}

	/// <summary>
	/// Used to set on or off the alternate background
	/// </summary>
	/// <param name="alternate"></param>
	public void SetAlternateBackground(bool alternate)
	{		
		// Swaps the backgrounds by alpha alone. Both sprites stay active and must both be
		// assigned.
		if(isAlternateBackground != alternate)
		{
			isAlternateBackground = alternate;
			if(alternate)
			{
				alternateBarSprite.color = new Color(alternateBarSprite.color.r, alternateBarSprite.color.g, alternateBarSprite.color.b, 1);
				barSprite.color = new Color(barSprite.color.r, barSprite.color.g, barSprite.color.b, 0);
			}
			else
			{
				alternateBarSprite.color = new Color(alternateBarSprite.color.r, alternateBarSprite.color.g, alternateBarSprite.color.b, 0);
				barSprite.color = new Color(barSprite.color.r, barSprite.color.g, barSprite.color.b, 1);
			}
		}
	}
	#endregion



	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		// Draws the tangent at the arrow, scaled by 20 so it is visible.
		Gizmos.DrawRay(debugPos, debugTan * 20);
	}
}
