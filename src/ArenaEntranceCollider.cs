/*
 * Turns off physical contact between every car and this collider shortly after the scene starts.
 * Contact with a car is restored when the scene manager reports that car entering the arena. Only
 * cars still in ignoredCars are restored, so a car is restored at most once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArenaEntranceCollider : MonoBehaviour {


	List<CarInfo>	ignoredCars;

	// Use this for initialization
	void Start () {
	
		SceneManager.instance.Del_CarEnterArena += OnTouchArena;

		ignoredCars = new List<CarInfo>(5);

		StartCoroutine(IgnoreColliders());
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTouchArena(CarInfo car)
    {
		if(ignoredCars.Contains(car))
		{
			Collider[] myColliders = car.GetComponentsInChildren<Collider>();
			if(myColliders != null)
			{
				foreach (Collider col in myColliders)
				{
					if(col.isTrigger == false)
						Physics.IgnoreCollision(col,this.collider,false);
				}
			}
			ignoredCars.Remove(car);
		}


    }

	IEnumerator IgnoreColliders()
	{
		// Waiting until the end of the frame gives the other Start methods time to register their
		// cars in AllCars.
		yield return new WaitForEndOfFrame();
		foreach (CarInfo car in SceneManager.instance.AllCars)
		{
			Collider[] myColliders = car.GetComponentsInChildren<Collider>();
			if(myColliders != null)
			{
				foreach (Collider col in myColliders)
				{
					if(col.isTrigger == false)
						Physics.IgnoreCollision(col,this.collider,true);
				}
				ignoredCars.Add(car);
			}
		}
	}
}
