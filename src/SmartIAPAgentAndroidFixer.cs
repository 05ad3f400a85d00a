/*
 * Lowercases every consumable and non-consumable SKU on the attached SmartIAPAgent, then waits for
 * the agent's first item-data result. Whether that result is ready or failed, it asks SmartIAP to
 * refresh items with the agent's SKU lists and map. It then unsubscribes both static handlers and
 * destroys its own GameObject.
 */
using System;
using UnityEngine;
using GooglePlayBilling;

public class SmartIAPAgentAndroidFixer : MonoBehaviour 
{
	SmartIAPAgent agent;
	void Start()
	{
		
		// Kept across scene loads, so the handlers are still alive when the result arrives.
		DontDestroyOnLoad(this.gameObject);
		agent = GetComponent<SmartIAPAgent>();
	
		 SmartIAPAgent.OnItemDataReady += SmartIAPAgent_OnItemDataReady;
		 SmartIAPAgent.OnItemDataFailed +=SmartIAPAgent_OnItemDataFailed;
		if(agent != null)
		{
		for(int i=0;i< agent.consumableProductSkus.Length;i++)
		{
			agent.consumableProductSkus[i] = agent.consumableProductSkus[i].ToLower(); 
		}
		for(int i=0;i< agent.nonconsumableProductSkus.Length;i++)
		{
			agent.nonconsumableProductSkus[i] = agent.nonconsumableProductSkus[i].ToLower(); 
		}
		}
	}
	void SmartIAPAgent_OnItemDataFailed(string err)
	{
				SmartIAP.Instance().RefreshItems(agent.consumableProductSkus, agent.nonconsumableProductSkus, agent.subscriptionProductSkus, agent.samsungSkusMap);
				// The static events are unsubscribed before destruction, so they no longer call
				// into this object.
				SmartIAPAgent.OnItemDataReady -= SmartIAPAgent_OnItemDataReady;
				SmartIAPAgent.OnItemDataFailed -=SmartIAPAgent_OnItemDataFailed;
				Destroy(this.gameObject);
	}
	void SmartIAPAgent_OnItemDataReady()
	{
				SmartIAP.Instance().RefreshItems(agent.consumableProductSkus, agent.nonconsumableProductSkus, agent.subscriptionProductSkus, agent.samsungSkusMap);
				SmartIAPAgent.OnItemDataReady -= SmartIAPAgent_OnItemDataReady;
				SmartIAPAgent.OnItemDataFailed -=SmartIAPAgent_OnItemDataFailed;
				Destroy(this.gameObject);


	}
	void Update()  
	{}
}
