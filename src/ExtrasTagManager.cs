/*
 * Hides every extra label on Start; ShowExtraTags shows or hides them all together.
 */
using UnityEngine;

public class ExtrasTagManager : MonoBehaviour {
    public tk2dTextMesh[] ExtraLabels;

	void Start () {
        ShowExtraTags(false);
	}

    public void ShowExtraTags(bool bShow)
    {
        foreach (tk2dTextMesh mesh in ExtraLabels)
        {
            mesh.gameObject.SetActive(bShow);
        }
    }
}
