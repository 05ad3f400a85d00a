/*
 * Marks a wheel part with an Index; its UpdateComponent adds nothing to the base.
 */
using UnityEngine;

public class C_WheelComponent : C_Component {

	public int Index;

	void Start () 
	{
		
	}
	
	void Update () 
	{
	
	}
	
	public override void UpdateComponent()
	{
		base.UpdateComponent();
	}
}
