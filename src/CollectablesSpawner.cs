/*
 * Scatters supply crates over an arena area around this object. Start places InitialSuppliesCount
 * crates at once and rolls a random delay. While the spawner is activated, Update counts that
 * delay down; each time it expires, PeriodicDrop spawns a random number of crates and a new delay
 * is rolled. Positions come from getRandomPosition, which picks from a rectangle of offsets or
 * from a disc, depending on arenaShape.
 */
using UnityEngine;

public class CollectablesSpawner : MonoBehaviour {

	enum ArenaShape { Rectangular, Circular }

	#region SUPPLIES
	[HeaderAttribute("Supplies")]
	[TooltipAttribute("The initially generated supplies count at the begin of the game")]
	[RangeAttribute(0, 10)] [SerializeField] int InitialSuppliesCount = 2;
	/// <summary>
	/// Each delay is drawn uniformly between the slider's two ends, for example between 15 and 45
	/// seconds.
	/// </summary>
	[TooltipAttribute("Seconds")] [MinMaxSliderAttribute(1, 120)] [SerializeField] Vector2 SupplyDropTime = new Vector2(15, 45);
	[MinMaxSliderAttribute(1, 7, true)] [SerializeField] Vector2 CratesPerDrop = new Vector2(1, 1);
	[SerializeField] float dropYOffset = 80;

	[ShowIfInt("arenaShape", (int)ArenaShape.Rectangular)] [SerializeField] float minX;
	[ShowIfInt("arenaShape", (int)ArenaShape.Rectangular)] [SerializeField] float maxX;

	[ShowIfInt("arenaShape", (int)ArenaShape.Rectangular)] [SerializeField] float minZ;
	[ShowIfInt("arenaShape", (int)ArenaShape.Rectangular)] [SerializeField] float maxZ;

	[ShowIfInt("arenaShape", (int)ArenaShape.Circular)] [SerializeField] float radius = 1;

	[SerializeField] ArenaShape arenaShape;

	[SerializeField] GameObject CratePrefab;

	float timeSinceLastDrop = 0;
	bool isActive = false;
	#endregion SUPPLIES

	#region ------------------------------------------------------------ MONOBEHAVIOR
	void Start() {
		// The initial drop happens whether or not the spawner is active; the timer only runs after
		// Activate.
		timeSinceLastDrop = Random.Range(SupplyDropTime.x, SupplyDropTime.y);
		InitialDrop();
	}


	void Update() {
		if (isActive) {
			timeSinceLastDrop -= Time.deltaTime;
			if (timeSinceLastDrop <= 0) {
				timeSinceLastDrop = Random.Range(SupplyDropTime.x, SupplyDropTime.y);
				PeriodicDrop();
			}
		}
	}


	void OnValidate() {
		radius = Mathf.Max(.1f, radius);

		// Rectangular
		minZ = Mathf.Min(minZ, maxZ);
		minX = Mathf.Min(minX, maxX);

		// The minimum is lowered first, so an inverted pair collapses: minX 5 and maxX 2 both
		// become 2.
		maxZ = Mathf.Max(minZ, maxZ);
		maxX = Mathf.Max(minX, maxX);
	}


	void OnDrawGizmosSelected() {
		Gizmos.color = Color.red;
		if (arenaShape == ArenaShape.Circular) {
			Gizmos.DrawWireSphere(transform.position, radius);
		}
		else {
			// The box is centred on the midpoint of the offsets and is one unit tall.
			Gizmos.DrawWireCube(transform.position + new Vector3((minX + maxX) / 2, 0, (minZ + maxZ) / 2), new Vector3(maxX - minX, 1, maxZ - minZ));
		}
	}
	#endregion MONOBEHAVIOR

	#region ------------------------------------------------------------ INTERFACE
	public void Activate() {
		isActive = true;
	}

	/// <summary>
	/// Deactivating also rerolls the delay, so reactivating starts a fresh wait.
	/// </summary>
	public void Deactivate() {
		isActive = false;

		// Reset
		timeSinceLastDrop = Random.Range(SupplyDropTime.x, SupplyDropTime.y);
	}
	#endregion INTERFACE

	#region ------------------------------------------------------------ SUPPLIES
	void PeriodicDrop() {
		// The cast truncates the random float, so 2.7 gives 2 crates.
		int count = (int)Random.Range(CratesPerDrop.x, CratesPerDrop.y);
		for (int i = 0; i < count; i++) {
			var _go = Instantiate(CratePrefab) as GameObject;
			_go.transform.parent = transform;
			// The crate gets its ground position first. DropAtLocation then receives that
			// position, a horizontal direction from a random yaw of 0 to 360, and dropYOffset.
			_go.transform.position = getRandomPosition();
			// Random rotation
			_go.transform.rotation = Random.rotation;
			
			// Drop
			_go.GetComponent<SupplyDrop>().DropAtLocation(_go.transform.position, Quaternion.Euler(0, Random.Range(0, 360), 0) * Vector3.forward, dropYOffset);
		}
	}

	void InitialDrop() {
		for (int i = 0; i < InitialSuppliesCount; i++) {
			var _go = Instantiate(CratePrefab) as GameObject;
			_go.transform.parent = transform;
			// Initial crates are only placed, without DropAtLocation, so they stay at the sampled
			// position.
			_go.transform.position = getRandomPosition();
			// Random rotation
			_go.transform.rotation = Random.rotation;
		}
	}

	Vector3 getRandomPosition() {
		Vector3 finalPos = Vector3.zero;
		if (arenaShape == ArenaShape.Circular) {
			// The point from the unit sphere is flattened to y = 0, so it lies within radius of
			// the centre but is denser toward the middle than a uniform disc.
			var pos = Random.insideUnitSphere * radius;
			pos.y = 0;
			finalPos = transform.position + pos;
		}
		else {
			// The rectangle bounds are offsets from this object's position, not world coordinates.
			finalPos = transform.position + new Vector3(Random.Range(minX, maxX), 0, Random.Range(minZ, maxZ));
		}
		return finalPos;
	}
	#endregion SUPPLIES
}
