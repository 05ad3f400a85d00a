/*
 * Shows health as a bar on a 0 to 100 scale. Each frame it tints a sprite from the low colour
 * through medium to full, and slides a mask transform between two heights in proportion to
 * HealthAmount.
 */
using UnityEngine;

public class Health : MonoBehaviour
{
	[System.Serializable]
	public class ColorOverlay
	{
		public Color FullHealthColor = Color.green;
		public Color MediumHealthColor = Color.yellow;
		public Color LowHealthColor = Color.red;
	}
	public ColorOverlay Colors;
	public tk2dBaseSprite sprite;

	public float HealthAmount = 100;

	Color currentColor = Color.white;

	void Start () 
	{
	}
	public void HidePlaceText()
	{
	}

	[SerializeField]
	private Transform maskTransform;
	[SerializeField]
	private float YPositionAtZeroHealth;
	[SerializeField]
	private float YPositionAtFullHealth;

	void Update()
	{
		if(HealthAmount > 50)
		{
			// Above 50 the blend runs from medium to full: HealthAmount 75 gives (75/50)-1 = 0.5,
			// halfway between the two.
			currentColor = Color.Lerp(Colors.MediumHealthColor,Colors.FullHealthColor,(HealthAmount/50)-1);
		}else 
		{
			currentColor = Color.Lerp(Colors.LowHealthColor,Colors.MediumHealthColor,(HealthAmount/50));
		}
		sprite.color = currentColor;

		// HealthAmount 75 places the mask three quarters of the way from the zero-health height to
		// the full-health height.
		float newY = Mathf.Lerp(YPositionAtZeroHealth, YPositionAtFullHealth, HealthAmount/100);
		maskTransform.localPosition = new Vector3(maskTransform.localPosition.x,newY,maskTransform.localPosition.z);
	}
}
