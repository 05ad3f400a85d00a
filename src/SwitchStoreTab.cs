/*
 * Highlights one of three store tabs by depth. Selecting a tab first pushes all three back to z
 * 0.2, then brings the chosen one forward to z -0.2, leaving x and y unchanged. Each click
 * handler, subscribed while the component is enabled, selects its own tab, and Start selects the
 * special-offer tab so that one tab is always in front.
 */
using UnityEngine;

public class SwitchStoreTab : MonoBehaviour {

    public tk2dUIItem SpecialOfferTab;
    public tk2dUIItem CurrencyTab;
    public tk2dUIItem TankTab;

    public StoreMenuContainar StoreItemContainar;

    float TabDepth = 0.2f;

    void OnEnable ()
    {
        SpecialOfferTab.OnClick += SpecialOfferTab_OnClick;
        CurrencyTab.OnClick += CurrencyTab_OnClick;
        TankTab.OnClick += TankTab_OnClick;        
    }

    void OnDisable()
    {
        SpecialOfferTab.OnClick -= SpecialOfferTab_OnClick;
        CurrencyTab.OnClick -= CurrencyTab_OnClick;
        TankTab.OnClick -= TankTab_OnClick;
    }

    void SelectTab(tk2dUIItem selectedTab)
    {
        SpecialOfferTab.transform.localPosition = new Vector3(SpecialOfferTab.transform.localPosition.x, SpecialOfferTab.transform.localPosition.y, TabDepth);
        CurrencyTab.transform.localPosition = new Vector3(CurrencyTab.transform.localPosition.x, CurrencyTab.transform.localPosition.y, TabDepth);
        TankTab.transform.localPosition = new Vector3(TankTab.transform.localPosition.x, TankTab.transform.localPosition.y, TabDepth);
        // This must run after the reset above, because the selected tab is also one of the three
        // tabs being reset.
        selectedTab.transform.localPosition = new Vector3(selectedTab.transform.localPosition.x, selectedTab.transform.localPosition.y, -TabDepth);
    }

    void SpecialOfferTab_OnClick()
    {
        SelectTab(SpecialOfferTab);
    }

    void CurrencyTab_OnClick()
    {
        SelectTab(CurrencyTab);
    }

    void TankTab_OnClick()
    {
        SelectTab(TankTab);
    }

    void Start ()
    {
        SelectTab(SpecialOfferTab);
    }
	
	void Update () {
	
	}
}
