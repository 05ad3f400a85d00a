using UnityEngine;

public class GoToLoadingScene : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
        Application.targetFrameRate=60;
        // Caps the frame rate at 60, then loads the scene at build index 1.
        Application.LoadLevel(1);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
