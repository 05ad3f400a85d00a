// Stands in for the Standard (Sample) Assets car Wheel script: only the skid smoke prefab the game swaps.
using UnityEngine;

public class Wheel : MonoBehaviour
{
	public Transform skidSmokePrefab;
}
