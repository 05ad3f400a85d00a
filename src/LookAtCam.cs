/*
 * Each frame turns this object toward CamObject, or toward the main camera when CamObject is
 * unset, either facing it with LookAt or copying the camera's forward and up so it stays parallel
 * to it.
 */
using UnityEngine;

public class LookAtCam : MonoBehaviour {

    [Tooltip("If null, will use Camera.Main by default")]
    public GameObject CamObject;
    [Tooltip("If true, this object will orient with CamObject instead of looking at it")]
    public bool OrientWithCam;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        GameObject tmpCam = CamObject;
        if (!tmpCam)
        {
            tmpCam = Camera.main.gameObject;
        }

        if (tmpCam != null)
        {
            if (OrientWithCam == false)
                transform.LookAt(tmpCam.transform);
            else
                transform.rotation = Quaternion.LookRotation(tmpCam.transform.forward, tmpCam.transform.up);
        }
	}
}
