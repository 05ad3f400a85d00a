/*
 * Draws a minimap of the cars. Two seconds after Start it snapshots SceneManager's car list and
 * gives each car an indicator child, then each frame it places every indicator from its car's
 * position relative to WorldCenter. In Rectangular mode the terrain X/Z bounds are mapped to map
 * X/Y bounds in world space; in Circular mode the distance from WorldCenter is mapped from
 * TerrainRadius to MapRadius in local space. Destroyed cars get their indicator hidden and its
 * explosion played once.
 */
using UnityEngine;
using System.Collections.Generic;

public class MiniMap : MonoBehaviour
{
    public enum MapShape
    {
        Rectangular,
        Circular
    }
    #region Fields

    public tk2dSprite MapBackGround;
    
    public GameObject CarIndicatorPrefab;
    public GameObject PlayersSpawner;
    public tk2dCamera HUDcamera;

    private GameObject PlayerIndicator;

    private GameObject player;
    private List<CarInfo> allCars;
    private List<GameObject> carMapIndicator;
    /// <summary>
    /// First particle system found under each indicator; Update reads it at the same index as the
    /// car.
    /// </summary>
    private List<ParticleSystem> mapExplosion;

    private Vector2 terrainMinBounds;
    private Vector2 terrainMaxBounds;

    private Vector2 MapMinBounds;
    private Vector2 MapMaxBounds;

    public MapShape Shape;

    [ShowIfInt("Shape",(int)(MapShape.Rectangular))]
    public float TerrainMinX;
    [ShowIfInt("Shape", (int)(MapShape.Rectangular))]
    public float TerrainMinZ;
    [ShowIfInt("Shape", (int)(MapShape.Rectangular))]
    public float TerrainMaxX;
    [ShowIfInt("Shape", (int)(MapShape.Rectangular))]
    public float TerrainMaxZ;

    [ShowIfInt("Shape", (int)(MapShape.Rectangular))]
    public float MapMinX;
    [ShowIfInt("Shape", (int)(MapShape.Rectangular))]
    public float MapMinY;
    [ShowIfInt("Shape", (int)(MapShape.Rectangular))]
    public float MapMaxX;
    [ShowIfInt("Shape", (int)(MapShape.Rectangular))]
    public float MapMaxY;

    [ShowIfInt("Shape", (int)(MapShape.Circular))]
    public float TerrainRadius;
    [ShowIfInt("Shape", (int)(MapShape.Circular))]
    public float MapRadius;
    
    /// <summary>
    /// World point treated as the terrain centre; car positions are taken relative to it, with
    /// height dropped.
    /// </summary>
    public Vector3 WorldCenter;

    #endregion Fields

    #region Methods

    private void Start()
    {
        // Until Initialize runs, allCars is null, so Update draws nothing and GetCarLocationInHud
        // must not be called.
        Invoke("Initialize", 2.0f);
    }
    private void Initialize()
    {
        // Copied, so cars added to the scene later are not tracked. Null or destroyed entries
        // are left out, so indexes here match carMapIndicator.
        allCars = SceneManager.instance.AllCars.FindAll(car => car != null);

        terrainMinBounds = new Vector2(TerrainMinX,TerrainMinZ);
        terrainMaxBounds = new Vector2(TerrainMaxX, TerrainMaxZ);

        // Takes the world x of local point (MapMinX,0,0) and the world y of (0,MapMinY,0), then
        // rotates that vector by the transform's rotation; with no rotation the second step
        // changes nothing.
        MapMinBounds = new Vector2(transform.TransformPoint(MapMinX, 0, 0).x,transform.TransformPoint(0,MapMinY,0).y);
        MapMinBounds = transform.TransformDirection(MapMinBounds);

        MapMaxBounds = new Vector2(transform.TransformPoint(MapMaxX, 0, 0).x, transform.TransformPoint(0, MapMaxY, 0).y);
        MapMaxBounds = transform.TransformDirection(MapMaxBounds);

        InstantiateIndicators();
    }

    /// <summary>
    /// Returns the indicator's world position for a tracked car, or the map's own position when the
    /// car is not in the snapshot.
    /// </summary>
    public Vector3 GetCarLocationInHud(CarInfo whichCar)
    {
        Vector3 outputLocation = transform.position;
        for (int i = 0; i < allCars.Count; ++i)
        {
            // The index i is shared with carMapIndicator: every tracked car got an indicator.
            if (allCars[i] != null && allCars[i] == whichCar)
            {
                outputLocation = carMapIndicator[i].transform.position;
                break;
            }
        }
        return outputLocation;
    }


    private void InstantiateIndicators()
    {
        carMapIndicator = new List<GameObject>();
        mapExplosion = new List<ParticleSystem>();
        for(int index = 0; index < allCars.Count; ++ index)
        {

            if (allCars[index] != null)
            {
                //Instantiate cars indicators
                GameObject carMap = Instantiate(CarIndicatorPrefab)as GameObject;
                carMap.transform.parent = transform;
                // Update overwrites this position on each frame the car exists.
                carMap.transform.localPosition=Vector3.one;
                carMap.transform.localRotation = Quaternion.identity;
                if (allCars[index].IsAICar)
                {
                    HealthColorOverlay healthColor = carMap.GetComponent<HealthColorOverlay>();
                    if (healthColor)
                    {
                        healthColor.InitializeCar(allCars[index]);
                    }
                }
                carMapIndicator.Add(carMap);

                //Store map explosions (and attach them to indicators)
                ParticleSystem[] pss = carMap.GetComponentsInChildren<ParticleSystem>(true);
                if (pss.Length > 0)
                {
                    mapExplosion.Add(pss[0]);
                }


            }
        }


    }

    private void Update()
    {
       
        if (allCars != null)
        {
           
            for (int i = 0; i < allCars.Count; ++i)
            {
                if (allCars[i] != null)
                {
                    Vector3 carPosition = allCars[i].transform.position;
                    // Setting Y to WorldCenter's height makes posInMap flat, so height never
                    // affects the map position or the circular distance.
                    carPosition.y = WorldCenter.y;
                    Vector3 posInMap = carPosition - WorldCenter;
                    Vector3 direction = allCars[i].transform.forward;
                    // Moves the heading's XZ into the map's XY plane; e.g. a car facing world +Z
                    // gives (0,1,0), so its indicator points up.
                    direction.y = direction.z;
                    direction.z = 0;
                    if (Shape == MapShape.Rectangular)
                    {
                        float newPosX = GameTools.MapValueToRange
                            (posInMap.x, terrainMinBounds.x, terrainMaxBounds.x, MapMinBounds.x, MapMaxBounds.x);
                        float newPosY = GameTools.MapValueToRange
                            (posInMap.z, terrainMinBounds.y, terrainMaxBounds.y, MapMinBounds.y, MapMaxBounds.y);
                       
                        // Placed in world space, keeping the map's own Z so the indicators sit on
                        // the map plane.
                        carMapIndicator[i].transform.position = new Vector3(newPosX, newPosY, transform.position.z);
                    }
                    else
                    {
                        float distance = posInMap.magnitude;
                        // Whatever the remap returns is clamped to 0..MapRadius+0.1, so with
                        // MapRadius 2 an indicator never sits more than 2.1 from the map centre,
                        // even for cars beyond TerrainRadius.
                        float mapDistance = Mathf.Clamp(
                            GameTools.MapValueToRange(distance, 0, TerrainRadius, 0, MapRadius),
                            0,MapRadius+0.1f);
                        
                        // A car exactly at WorldCenter gives a zero vector, which normalizes to
                        // zero and is drawn at the centre.
                        Vector3 mapPosition = new Vector2(posInMap.x, posInMap.z).normalized * mapDistance;
                        carMapIndicator[i].transform.localPosition = mapPosition;
                        carMapIndicator[i].SetActive(true);
                      
                        
                        
                    }


                    // Turns the indicator about the view axis so its up vector follows the car's
                    // heading.
                    carMapIndicator[i].transform.rotation = Quaternion.LookRotation(Vector3.forward,direction);
                }
                else
                {
                    // The explosion is unparented and played only on the first frame its car is
                    // gone; after that its parent is null and this branch skips it.
                    if(mapExplosion[i].transform.parent!=null)
                    {
                        mapExplosion[i].transform.parent = null;
                        mapExplosion[i].Play(true);
                    }
                    carMapIndicator[i].SetActive(false);
                }
            }
        }
    }


    private void OnDrawGizmosSelected()
    {
        if (Shape == MapShape.Rectangular)
        {
            // Draws the terrain rectangle in red on the world XZ plane at height 0, offset by
            // WorldCenter, and the map rectangle in yellow at the map's Z.
            Vector3 min = new Vector3(TerrainMinX+WorldCenter.x, 0,TerrainMinZ+WorldCenter.z);
            Vector3 max = new Vector3(TerrainMaxX + WorldCenter.x, 0, TerrainMaxZ + WorldCenter.z);

            Gizmos.color = Color.red;

            Gizmos.DrawLine(min, new Vector3(max.x, 0, min.z));
            Gizmos.DrawLine(new Vector3(min.x, 0, max.z), max);
            Gizmos.DrawLine(min, new Vector3(min.x, 0, max.z));
            Gizmos.DrawLine(new Vector3(max.x, 0, min.z), max);

            Gizmos.color = Color.yellow;
            min = new Vector3(transform.TransformPoint(MapMinX, 0, 0).x,
                transform.TransformPoint(0, MapMinY, 0).y, transform.position.z);
            max = new Vector3(transform.TransformPoint(MapMaxX, 0, 0).x,
                transform.TransformPoint(0, MapMaxY, 0).y, transform.position.z);
            Gizmos.DrawLine(min, new Vector3(max.x, min.y, min.z));
            Gizmos.DrawLine(new Vector3(min.x, max.y, min.z), max);
            Gizmos.DrawLine(min, new Vector3(min.x, max.y, min.z));
            Gizmos.DrawLine(new Vector3(max.x, min.y, min.z), max);

            
            

        }
        else
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(WorldCenter,TerrainRadius);
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(transform.position, MapRadius);
        }



    }
    #endregion
}
