/*
 * Moves a button object along one axis away from its start position, driven by drags from the
 * "Hud" touch manager or by held keys, and exposes a signed Output for other code to read. OnTouch
 * and Update both reduce their input to an offset along ControlAxis and pass it to
 * UpdateTransform, the one place that moves the button and sets Output.
 */
using UnityEngine;

//
// Moves a button along an axis following the touch/mouse position that you can drag with.
//
public class TouchController : TouchHandler
{
	public enum Axis { Horizontal, Vertical };
	
	[SerializeField]
	private GameObject	Button;
	public Axis		ControlAxis;
	[HideInInspector]
	public float	Output { get; private set; }
	/// <summary>
	/// World position of the button when Start ran; every offset, clamp and Output value is
	/// measured from it.
	/// </summary>
	private Vector3	Origin;
	
	[SerializeField]
	private bool	drawGizmos = true;
	public float	MaxRadius = 2f;
	public bool		ResetOnRelease = true;

	[SerializeField]
	private bool	alsoUseKeyboard;

	[SerializeField][ShowIfBool("alsoUseKeyboard", true)]
	private KeyCode	negativeAxis = KeyCode.A;
	[SerializeField][ShowIfBool("alsoUseKeyboard", true)]
	private KeyCode	positiveAxis = KeyCode.D;
	
	// Use this for initialization
	protected override void Start ()
	{
		base.Start();
		
		if (Button)
			Origin = Button.transform.position;
	}
	
	protected override void OnDestroy ()
	{
		base.OnDestroy ();
	}
	
	float SignedAngle(Vector3 a, Vector3 b) {
		// angle in [0,180]
		float angle = Vector3.Angle(a,b);
		float sign = Mathf.Sign(Vector3.Cross(a,b).y);
		
		// angle in [-179,180]
		return angle * sign;
	}
	
	float SignedAngle2D(Vector2 v1, Vector2 v2)
	{
	    // Atan2(x, y) measures each angle from the +Y axis, and the difference is not wrapped, so
	    // the result can lie anywhere in (-360, 360) degrees.
	    float angle1 = Mathf.Atan2( v1.x, v1.y );
	    float angle2 = Mathf.Atan2( v2.x, v2.y );
	
	    float ret = angle2 - angle1;
	
	    return ret * Mathf.Rad2Deg;
	}
	
	void UpdateTransform(Vector3 newDirection) {
		if(Button == null)
			return;
		
		if(newDirection.sqrMagnitude != 0f) {
			// Clamps the offset to MaxRadius: with MaxRadius 2, a drag 3 units right puts the
			// button at Origin + (2,0,0) and passes 1 to easeInQuad.
			Button.transform.position = Origin + newDirection.normalized * Mathf.Min(newDirection.magnitude, MaxRadius);
			float side = 1f;
			if(ControlAxis == Axis.Horizontal) {
				// The sign is taken separately because Mathf.Abs strips it from the eased value.
				side = Mathf.Sign(Button.transform.position.x - Origin.x); 
				Output = side * Mathf.Abs(EasingCurves.easeInQuad(0f, 1f, (Button.transform.position.x - Origin.x) / MaxRadius));
			}
			else{
				side = Mathf.Sign(Button.transform.position.y - Origin.y);
				Output = side * Mathf.Abs(EasingCurves.easeInQuad(0f, 1f, (Button.transform.position.y - Origin.y) / MaxRadius));
			}
		}
		else {
			Button.transform.position = Origin;
			Output = 0f;
		}
	}
	
	public override bool OnTouch (string whichManager, TouchObject t)
	{
		if (whichManager == "Hud") {
			if (t.Phase == "Moved") {
				// The raycast hit point is a world position, so only its component along
				// ControlAxis is kept.
				Vector3 direction = t.HitInfo.point - Origin;
				if(ControlAxis == Axis.Horizontal) {
					Vector3 newDirection = new Vector3(direction.x, 0f, 0f);
					UpdateTransform(newDirection);
				}
				else { // Vertical
					Vector3 newDirection = new Vector3(0f, direction.y, 0f);
					UpdateTransform(newDirection);
				}
			}
			else if (t.Phase == "Ended" && ResetOnRelease) {
				UpdateTransform(Vector3.zero);
			}
		}
		
		// Returning false lets any further TouchHandler components on the touched object receive
		// the same touch.
		return false;
	}
	
	void OnDrawGizmosSelected() {
		if (drawGizmos) {
			Gizmos.color = Color.red;
			if(Button) {
				if(ControlAxis == Axis.Horizontal) {
					Vector3 start = Button.transform.position - new Vector3(MaxRadius,0f,0f);
					Vector3 end = Button.transform.position + new Vector3(MaxRadius,0f,0f);
					Gizmos.DrawLine(start, end);
				}
				else{
					Gizmos.DrawWireSphere(Button.transform.position, MaxRadius);
				}
			}
		}
	}
	
	void Update() {
		if(alsoUseKeyboard) {
			if(GameInfo.GetKey(negativeAxis)) {
				if(ControlAxis == Axis.Horizontal) {
					UpdateTransform(new Vector3(-MaxRadius, 0f, 0f));
				}
				else {
					UpdateTransform(new Vector3(0f, -MaxRadius, 0f));
				}
			}
			else if (GameInfo.GetKeyUp(negativeAxis) && ResetOnRelease) {
				UpdateTransform(Vector3.zero);
			}
			
			// Checked after the negative key, so when both keys are held this call overwrites the
			// other and the button ends at +MaxRadius.
			if(GameInfo.GetKey(positiveAxis)) {
				if(ControlAxis == Axis.Horizontal) {
					UpdateTransform(new Vector3(MaxRadius, 0f, 0f));
				}
			else {
					UpdateTransform(new Vector3(0f, MaxRadius, 0f));
				}
			}
			else if (GameInfo.GetKeyUp(positiveAxis) && ResetOnRelease) {
				UpdateTransform(Vector3.zero);
			}
		}
	}
}
