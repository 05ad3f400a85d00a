/*
 * Gathers prefab references into three serialized groups on a single asset: explosion and punch
 * effects, in-game UI elements, and trails, decals and other effects. Other code can read them all
 * from one place. No behavior lives here; the fields are filled in the inspector.
 */
using UnityEngine;

public class InGamePrefabs : ScriptableObject 
{
    public ExplosivesData Explosives;
    public UIData UI;
    public OtherData Other;

    [System.Serializable]
    public class ExplosivesData
    {
        public GameObject Barrel;
        public GameObject DefaultExplosion;
        public GameObject DirtExplosion;
        public GameObject PunchImpact;
        public GameObject PunchFail;
        public GameObject PunchHitPunch;
        public GameObject CrateSmash;
        public GameObject CarFlame;
    }

    [System.Serializable]
    public class UIData
    {
        public GameObject CarsIndicator;
        public GameObject HealthCircle;
        public GameObject InGameFloatingText;
        public GameObject PunchButton;
    }

    [System.Serializable]
    public class OtherData
    {
        public GameObject ExplosionDecal;
        public GameObject BoostTrailTemplate;
        public GameObject SkidTrailTemplate;
        public GameObject OffroadSmokeTemplate;
        public GameObject PowerPunchEffect;
    }
}
