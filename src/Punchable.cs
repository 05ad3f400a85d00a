/*
 * Base class whose punch reaction does nothing until a subclass overrides it.
 */
using UnityEngine;

public class Punchable : MonoBehaviour
{
	#region Class Methods
	public virtual void OnGettingPunched(GameObject other, Vector3 punchPosition, Vector3 punchForce, Vector3 punchDirection)
	{
	}
	#endregion
}
