/*
 * Tints a car's health display from red through yellow to green. Each frame it reads the health of
 * the CarInfo given to InitializeCar and writes the color either to a tk2dSprite or to a named
 * material property. When SceneManager has no player car, the object deactivates itself.
 */
using UnityEngine;

public class HealthColorOverlay : MonoBehaviour {

    [SerializeField]
    private bool useCustomColorProperty=false;
    [ShowIfBool("useCustomColorProperty", true)]
    [SerializeField]
    private string colorProperty="_Color";

    private tk2dSprite sprite;
    private Material mat;

    public CarInfo carInfo
    {
        get;
        private set;
    }

	void Start () {
        sprite = GetComponentInChildren<tk2dSprite>();

        // Falls back to a child renderer. Reading material gives that renderer its own material
        // instance, so SetColor leaves other objects sharing the material unchanged.
        Renderer r = renderer != null ? renderer : GetComponentInChildren<Renderer>();
        if (r)
            mat = r.material;
	}
	
	// Update is called once per frame
	void Update () {
        if (SceneManager.instance.PlayerCar != null)
        {
            if (sprite != null||useCustomColorProperty)
            {
                if (carInfo != null)
                {
                    Color color = Color.white;
                    // Health is clamped to 0..100 and scaled to 0..1. Above 0.5 the color blends
                    // from yellow to green; at 0.5 or below it blends from red to yellow.
                    float m = Mathf.Clamp(carInfo.Health, 0, 100) / 100;
                    if (m > 0.5f)
                    {
                        //Yellow to Green
                        color = Color.Lerp(Color.yellow, Color.green, GameTools.MapValueToRange(m, 0.5f, 1, 0, 1));
                    }
                    else
                    {
                        //Red to Yellow
                        color = Color.Lerp(Color.red, Color.yellow, GameTools.MapValueToRange(m, 0, 0.5f, 0, 1));
                    }
                    if (!useCustomColorProperty)
                        sprite.color = color;
                    else
                    {
                        if (mat)
                            mat.SetColor(colorProperty,color);           
                    }
                }
            }
        }
        else
        { 
            gameObject.SetActive(false);
        }
	}
    public void InitializeCar(CarInfo car)
    {
        carInfo = car;
    }
}
