/*
 * Holds per-level assets behind a static Instance. The last Awake wins, and OnDestroy clears the
 * reference only when it still points at this object.
 */
using UnityEngine;

public class LevelSettings : MonoBehaviour {

	public Texture DirtTexture;
	
	public Cubemap CarCubemap;
	
	public GameObject OffroadDirtTemplate;

	public static LevelSettings Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	void Start () {

	
	}
	
	void Update () {
	
	}

	void OnDestroy()
	{
		if( Instance == this)
		{
			Instance = null;
		}

	}
}
