/*
 * Static destination scene index, default 2, and asset arrays of helper messages.
 */
using UnityEngine;

public class ScenesComunicator : MonoBehaviour
{

	public static int DestinationSceneIndex = 2;
	
}
public class NPCHelperMessages : ScriptableObject
{
	
	public HelperMessages[] HelperMessages;

	public int[]			RandomMessages;


}
