/*
 * Gives a car access to its glove Cannon through CarInfo: launching, swapping the glove prefab by
 * tier, and reporting isPunching, which is true while no glove is armed or the car is stunned.
 */
using UnityEngine;

public class PunchControl : MonoBehaviour
{
	#region Private properties

	private CarController car;
    private CarInfo carInfo;
    public Cannon GlovesCannon
    {
        get 
        {
            // Fetched lazily so the cannon can be reached before Start has run; isPunching relies
            // on this, since it reads GlovesCannon before carInfo.
            if (!carInfo)
            {
                carInfo = GetComponent<CarInfo>();
            }
            return carInfo.GloveCannon; 
        }
    }

    #endregion

	#region Public properties

	public GameObject PunchPrefab
	{
		get
		{
            return GlovesCannon.GloveTemplate!=null? GlovesCannon.GloveTemplate.gameObject:null;
		}
		set
		{
			// Null, or an object without a NitroGlove, clears the template.
			var nitroGlove = (value != null) ? value.GetComponent<NitroGlove>() : null;
            GlovesCannon.GloveTemplate = nitroGlove;
		}
	}

	public bool isPunching
	{
		get
		{
			return (GlovesCannon.ArmedGlove == null || carInfo.IsStunned);
		}
	}

	#endregion

	#region Unity methods

	private void OnEnable()
	{

	}

	private void OnDisable()
	{
        
	}

	private void Start()
	{
        carInfo = GetComponent<CarInfo>();
		if (!carInfo.IsAICar)
		{
			
		}
		car = GetComponent<CarController>();
		
	}

	private void OnDestroy()
	{
		
	}

	private void OnValidate()
	{

	}

	private void Update()
	{
	}

    public void LaunchPunch()
    {
        GlovesCannon.LaunchGlove();
    }

    public void SetGlove(int tier)
    {
        // tier must be a valid index into the glove prefabs.
        GameObject newGlove = SceneManager.instance.CarComponentsData.Gloves.Prefabs[tier];
        GlovesCannon.GloveTier = tier;
        PunchPrefab = newGlove;
    }

	#endregion

    void OnDrawGizmosSelected()
    {

    }
}
