/*
 * ShowLabels shows or hides the poster, option, door and car labels together. Start and Update do
 * nothing.
 */
using UnityEngine;

public class GarageLocLabels : MonoBehaviour {
	public GameObject PosterLabel;
	public GameObject OptionLabel;
	public GameObject GarageDoorLabel;
	public GameObject CarLabel;
	
	void Start () {
	
	}

	public void ShowLabels(bool shown)
	{
		PosterLabel.SetActive(shown);
		OptionLabel.SetActive(shown);
		GarageDoorLabel.SetActive(shown);
		CarLabel.SetActive(shown);
	}
	void Update () {
	
	}
}
