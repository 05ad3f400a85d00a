/*
 * Lets an inspector checkbox add a tutorial item. Setting CreateTutorialItem makes OnValidate
 * clear the flag and instantiate TutorialPageItemPrefab as a child at the local origin, then look
 * up the item's sprite and text mesh among its children.
 */
using UnityEngine;

public class TutorialPage : MonoBehaviour 
{
	public GameObject TutorialPageItemPrefab;
	public bool CreateTutorialItem;

	public class TutorialPageItem
	{
		public tk2dBaseSprite Icon;
		public tk2dTextMesh Discription;
	}
	void Start()
	{}
	void CreateTutorialPageItem()
	{
		var item = Instantiate(TutorialPageItemPrefab) as GameObject;
		item.transform.parent = transform;
		item.transform.localPosition = Vector3.zero;
	    var T = new TutorialPageItem();
		T.Icon = item.GetComponentInChildren<tk2dBaseSprite>();
		T.Discription = item.GetComponentInChildren<tk2dTextMesh>();

	}
	void OnValidate()
	{
		if(CreateTutorialItem)
		{
			CreateTutorialItem = false;
			CreateTutorialPageItem();
		}
	}
}
