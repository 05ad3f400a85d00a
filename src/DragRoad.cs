/*
 * Fills a road with randomly chosen prefabs laid out in lanes and rows, and draws matching lane
 * and spawn-range gizmos in the editor. Awake measures the road from the combined renderer bounds
 * of RoadMesh, or of bounds cached earlier when RoadMesh is unset. Start sums the spawn weights
 * and then runs CreateSpawns. For each row along the road, CreateSpawns picks a random lane
 * through IndexToLane and a weighted prefab through GetRandomSpawn, then optionally snaps the
 * instance to the ground. The measuring methods share state: the GameObject overloads store
 * renderers and bounds that the parameterless overloads and IndexToLane read later.
 */
using UnityEngine;

public class DragRoad : MonoBehaviour {
	[SerializeField]
    private GameObject RoadMesh = null;
    [SerializeField]
    private bool snapSpawnsToGround = false;
    [ShowIfBool("snapSpawnsToGround", true)]
    [SerializeField]
    private LayerMask groundLayer;

    [Range(1, 10)]
    [SerializeField]
    private int numberOfLanes = 6;
    /// <summary>
    /// Although the slider runs from 0 to 1, the value is subtracted from the road width in world
    /// units, not applied as a fraction.
    /// </summary>
    [Range(0, 1)]
    [SerializeField]
    private float RoadPadding = 1f;
    /// <summary>
    /// SpawnStartZ and SpawnEndZ are fractions of the road length, measured from the road's
    /// minimum-z edge.
    /// </summary>
    [Range(0, 1)]
    [SerializeField]
    private float SpawnStartZ = 0.3f;
    [SerializeField]
    [Range(0, 1)]
    private float SpawnEndZ = 0.9f;
    /// <summary>
    /// Row spacing as a fraction of the spawn span, so the row count is about 1 / ZBetweenSpawn. A
    /// value of 0 falls back to a spacing of 1 world unit.
    /// </summary>
    [SerializeField]
    [Range(0, 0.1f)]
    private float ZBetweenSpawn = 0.05f;
    [SerializeField]
    private float SpawnYOffset = 1.5f;
    /// <summary>
    /// Only OnDrawGizmos writes this value, so the inspector can show the row count the current
    /// settings produce.
    /// </summary>
    [ReadOnlyProperty("Number Of Spawns")]
    [SerializeField]
    private int numberOfSpawns = 0;
    [SerializeField]
    private bool enableGenerate = true;
    [SerializeField]
    private bool ShowLanesGizmo = true;

    [System.Serializable]
    public class SpawnData
    {
        public GameObject Prefab;
        [Range(0f, 1f)]
        public float Probability = 0.25f;
        public bool RandomYawRotation = true;
    }

    [SerializeField]
    private SpawnData[] Spawns;

    private float roadLength;
    private float roadWidth;

    /// <summary>
    /// Sum of all weights; GetRandomSpawn scales Random.value by it, so the probabilities need not
    /// add up to 1.
    /// </summary>
    private float totalProbabilities;

    private Renderer[] _childRenderers;

    private Bounds _roadBounds;
    Renderer firstChildRenderer
    {
        get
        {
            Renderer result = null;
            if (childRenderers.Length > 0)
                result = _childRenderers[0];
            return result;
        }
    }
    Bounds roadBounds
    {
        get
        {
            return _roadBounds;
        }
        set
        {
            _roadBounds = value;
        }
    }
    /// <summary>
    /// Fetched lazily on the first read, and overwritten by every GameObject overload of the
    /// measuring methods with RoadMesh's renderers.
    /// </summary>
    Renderer[] childRenderers
    {
        get
        {
            if (_childRenderers == null)
                _childRenderers = GetComponentsInChildren<Renderer>();
            return _childRenderers;
        }
        set
        {
            _childRenderers = value;
        }
    }

    void UpdateTotalProbabilities()
    {
        totalProbabilities = 0;
        foreach (var spawn in Spawns)
        {
            totalProbabilities += spawn.Probability;
        }
    }

    /// <summary>
    /// Only the GetRoadLength and GetRoadWidth overloads that take a GameObject fill roadBounds, so
    /// without RoadMesh the parameterless calls read whatever bounds are already cached.
    /// </summary>
    void Awake()
    {
        roadLength = 0;
        roadWidth = 0;
        if (RoadMesh != null)
        {
            roadLength = GetRoadLength(RoadMesh);
            roadWidth = GetRoadWidth(RoadMesh);
        }
        else
        {
            roadLength = GetRoadLength();
            roadWidth = GetRoadWidth();
        }
    }

    void Start()
    {
        UpdateTotalProbabilities();
        CreateSpawns();
    }

    /// <summary>
    /// Weighted pick: with weights 0.25, 0.5 and 0.25 and a scaled value of 0.6, the first entry
    /// fails, 0.35 remains, and 0.35 &lt; 0.5 selects the second entry.
    /// </summary>
    SpawnData GetRandomSpawn()
    {
        float value = Random.value * totalProbabilities;
        for (int i = 0; i < Spawns.Length; i++)
        {
            if (value < Spawns[i].Probability)
            {
                return Spawns[i];
            }
            else
            {
                value -= Spawns[i].Probability;
            }
        }
        // Reached only when float rounding leaves the value at or above every remaining weight.
        return Spawns[Spawns.Length - 1];
    }

    void Update()
    {
    }

    /// <summary>
    /// Runs once from Start, after totalProbabilities has been set, and parents every instance to
    /// this object.
    /// </summary>
    void CreateSpawns()
    {
        if (!enableGenerate)
        {
            return;
        }

        Vector3 roadTransform = Vector3.zero;
        if (RoadMesh != null)
        {
            roadTransform = GetCenterOfMass(RoadMesh);
        }
        else
        {
            roadTransform = GetCenterOfMass();
        }

        // Example: a road 100 long with SpawnStartZ 0.3 and SpawnEndZ 0.9 gives a span from center
        // − 20 to center + 40. That is numZ = 60, a spacing of 0.05 × 60 = 3 and 20 rows.
        Vector3 spawnStart = new Vector3(roadTransform.x, roadTransform.y + 10.0f, roadTransform.z - (roadLength * 0.5f) + (roadLength * SpawnStartZ));
        Vector3 spawnEnd = new Vector3(roadTransform.x, roadTransform.y + 10.0f, roadTransform.z - (roadLength * 0.5f) + (roadLength * SpawnEndZ));
        float numZ = (spawnEnd - spawnStart).z;
        float distanceBetweenObjs = ZBetweenSpawn * numZ;
        // Avoids dividing by zero when ZBetweenSpawn is 0 or the span is empty.
        distanceBetweenObjs = distanceBetweenObjs == 0 ? 1 : distanceBetweenObjs;
        int numberOfCoins = (int)(numZ / distanceBetweenObjs);
        GameObject[] spawns = new GameObject[numberOfCoins];
        for (int j = 0; j < numberOfCoins; j++)
        {
            // Each row gets one object, placed in a uniformly random lane at SpawnYOffset above
            // the road center.
            Vector3 coinLocation = new Vector3(IndexToLane(Random.Range(0, numberOfLanes)), roadTransform.y + SpawnYOffset, spawnStart.z + (distanceBetweenObjs) * j);
            SpawnData spawn = GetRandomSpawn();
            GameObject newObj = Instantiate(spawn.Prefab, coinLocation, Quaternion.identity) as GameObject;
            if (spawn.RandomYawRotation)
            {
                newObj.transform.Rotate(0, Random.Range(0, 360), 0);
            }
            newObj.transform.parent = transform;
            spawns[j] = newObj;

            RaycastHit hit = new RaycastHit();
            // Casts straight down from the raised spawn point, up to 1000 units on groundLayer. It
            // then aligns the object's up axis with the surface normal and moves it onto the hit
            // point.
            if (snapSpawnsToGround && Physics.Raycast(coinLocation, -Vector3.up, out hit, 1000, groundLayer))
            {
                newObj.transform.rotation = Quaternion.LookRotation(newObj.transform.forward, hit.normal);
                newObj.transform.position = hit.point;
            }
        }
        // Combines the spawned objects for static batching under this object, so they must not
        // move afterwards.
        StaticBatchingUtility.Combine(spawns, this.gameObject);
    }

    /// <summary>
    /// Reads the cached bounds on every call, so results follow the bounds most recently stored by
    /// the measuring overloads.
    /// </summary>
    public float IndexToLane(int index)
    {
        index = Mathf.Clamp(index, 0, numberOfLanes - 1);
        Vector3 roadTransform = GetCenterOfMass();

        float roadLength = GetRoadLength();
        float roadWidth = GetRoadWidth();

        // Here RoadPadding is an absolute width, as in OnDrawGizmos.
        float laneWidth = (roadWidth - RoadPadding) / numberOfLanes;

        // With width 20, padding 1 and 6 lanes, lane 0 sits at center − 10 + 0.5 + 19/12 ≈ center
        // − 7.92, and each higher index adds 19/6.
        float xPosition = roadTransform.x - roadWidth / 2 + RoadPadding / 2 + laneWidth / 2;
        for (int i = 0; i < index; i++)
        {
            xPosition += laneWidth;
        }
        return xPosition;
    }

    public int NumberOfLanes
    {
        get { return numberOfLanes; }
    }

    /// <summary>
    /// Linear scan over every lane center; because the comparison is strict, a tie keeps the lower
    /// index.
    /// </summary>
    public int GetClosestLaneToX(float x)
    {
        int closestIndex = 0;
        float closestDistance = float.MaxValue;
        for (int i = 0; i < numberOfLanes; i++)
        {
            float coordinate = IndexToLane(i);
            float distance = Mathf.Abs(coordinate - x);
            if (distance < closestDistance)
            {
                closestIndex = i;
                closestDistance = distance;
            }
        }
        return closestIndex;
    }
    float GetRoadWidth()
    {
        return roadBounds.size.x;
    }
    /// <summary>
    /// The bounds start as a zero-size box at the object's pivot, so the pivot is always included.
    /// As a side effect the method caches the renderers and bounds that the parameterless overloads
    /// read.
    /// </summary>
    float GetRoadWidth(GameObject obj)
    {
        Bounds theBounds = new Bounds(obj.transform.position, Vector3.zero);
        var childRenderers = obj.GetComponentsInChildren<Renderer>();
        foreach (Renderer render in childRenderers)
        {
            theBounds.Encapsulate(render.bounds);
        }
        this.childRenderers = childRenderers;
        roadBounds = theBounds;
        return theBounds.size.x;
    }
	public float RoadLength {
		get {
			return roadLength;
		}
	}
	public float RoadWidth {
		get {
			return roadWidth;
		}
	}
    float GetRoadLength()
    {
        return roadBounds.size.z;
    }
    float GetRoadLength(GameObject obj)
    {
        Bounds theBounds = new Bounds(obj.transform.position, Vector3.zero);
        var childRenderers = obj.GetComponentsInChildren<Renderer>();
        foreach (Renderer render in childRenderers)
        {
            theBounds.Encapsulate(render.bounds);
        }
        this.childRenderers = childRenderers;
        roadBounds = theBounds;
        return theBounds.size.z;
    }


    Vector3 GetCenterOfMass()
    {
        return roadBounds.center;
    }
    /// <summary>
    /// Unlike the length and width overloads, this one does not update roadBounds.
    /// </summary>
    Vector3 GetCenterOfMass(GameObject obj)
    {
        Bounds theBounds = new Bounds(obj.transform.position, Vector3.zero);
        var childRenderers = obj.GetComponentsInChildren<Renderer>();
        foreach (Renderer render in childRenderers)
        {
            theBounds.Encapsulate(render.bounds);
        }
        this.childRenderers = childRenderers;

        return theBounds.center;
    }

    /// <summary>
    /// Re-measures the road on every gizmo draw and repeats the spawn-range and row math from
    /// CreateSpawns. The drawn rows therefore match what Start would create with the current
    /// inspector values.
    /// </summary>
    void OnDrawGizmos()
    {
        Vector3 roadTransform = Vector3.zero;
        float roadLength = 0;
        float roadWidth = 0;
        if (RoadMesh != null)
        {
            roadTransform = GetCenterOfMass(RoadMesh);
            roadLength = GetRoadLength(RoadMesh);
            roadWidth = GetRoadWidth(RoadMesh);
        }
        else
        {
            roadTransform = GetCenterOfMass();
            roadLength = GetRoadLength();
            roadWidth = GetRoadWidth();
        }


        // Padding as an absolute width, as in IndexToLane: with width 20, RoadPadding 1 and 6 lanes,
        // each lane is 19 / 6 wide.
        float padding = RoadPadding;
        float laneWidth = (roadWidth - padding) / numberOfLanes;
        float xPosition = roadTransform.x - roadWidth / 2 + padding / 2 + laneWidth / 2;
        if (ShowLanesGizmo)
        {
            Gizmos.color = Color.red;
            for (int i = 0; i < numberOfLanes; i++)
            {
                Vector3 laneScale = new Vector3(laneWidth * 0.95f, 0.1f, roadLength);
                Vector3 lanePosition = new Vector3(xPosition, roadTransform.y, roadTransform.z);
                Gizmos.DrawCube(lanePosition, laneScale);
                xPosition += laneWidth;
            }
        }

        Gizmos.color = new Color(1, 1, 0, 0.5f);

        Vector3 spawnStart = new Vector3(roadTransform.x, roadTransform.y + 10.0f, roadTransform.z - (roadLength * 0.5f) + (roadLength * SpawnStartZ));
        Vector3 spawnEnd = new Vector3(roadTransform.x, roadTransform.y + 10.0f, roadTransform.z - (roadLength * 0.5f) + (roadLength * SpawnEndZ));

        Gizmos.DrawCube(spawnStart, new Vector3(roadWidth, 20, 1));
        Gizmos.DrawCube(spawnEnd, new Vector3(roadWidth, 20, 1));

        Gizmos.color = Color.yellow;
        float numZ = (spawnEnd - spawnStart).z;
        float distanceBetweenObjs = ZBetweenSpawn * numZ;
        distanceBetweenObjs = distanceBetweenObjs == 0 ? 1 : distanceBetweenObjs;
        int numberOfCoins = (int)(numZ / distanceBetweenObjs);
        for (int j = 0; j < numberOfCoins; j++)
        {
            // Each row is drawn as a ray across the full road width, 1 unit above the road center.
            Vector3 spawnLoc = new Vector3(spawnStart.x - (roadWidth * 0.5f), roadTransform.y + 1.0f, spawnStart.z + (distanceBetweenObjs) * j);
            Gizmos.DrawRay(spawnLoc, Vector3.right * roadWidth);
        }
        // Keeps the read-only inspector count in step with the gizmo rows.
        numberOfSpawns = numberOfCoins;
    }
}
