/*
 * Runs a countdown, then breaks the level apart piece by piece. After timeToStartCracking seconds
 * it picks random chunks from the last entry of crackableParts at random intervals and tints each
 * one. A crackingDelay later it gives each chunk's renderers rigidbodies so they fall. Chunks wait
 * in waitingChunks between those two steps, and their AI waypoints are removed from AIWaypoints,
 * which Start builds from the scene waypoints plus those of child AIWayPoints. SceneManager is
 * told of each countdown second, the start of cracking and each detached chunk, and clearing
 * Enabled freezes both timers.
 */
using System.Collections.Generic;
using UnityEngine;

public class GrandCanyon : MonoBehaviour
{
	public bool Enabled = true;

	/// <summary>
	/// only add the detachable parts
	/// </summary>
	[SerializeField, Tooltip("Only add the detachable parts.")]
	private List<CrackableLevel> crackableParts;

	[SerializeField]
	private GameObject crackingParticlePrefab;

	[SerializeField, Range(25, 300)]
	private float timeToStartCracking = 60;

	[SerializeField, MinMaxSlider(1.0f, 25.0f), ]
	private Vector2 crackingInterval = new Vector2(5, 10);

	[SerializeField, Range(0, 10)]
	private float crackingDelay = 3f;

	private bool isCrackingStarted;
	private bool isCrackingFinished;
	private float timer;
	/// <summary>
	/// Timer value at the last reported second; a tick fires once the timer is a full second below
	/// it, e.g. 60, then 58.98 reporting 59, then 57.97 reporting 58.
	/// </summary>
	private float countDownMinusSecond;

    /// <summary>
    /// Chunks that are tinted but not yet falling, oldest first; each Invoke of AddRigidBodyInvoke
    /// uses crackingDelay, so with an unchanged delay they fire in queue order and index 0 is the
    /// chunk due.
    /// </summary>
    private List<GameObject> waitingChunks = new List<GameObject>();

    public List<Vector3> AIWaypoints
    {
        get;
        private set;
    }

	private void Start()
	{
		timer = timeToStartCracking;
		countDownMinusSecond = Mathf.Ceil(timer);
        AIWayPoints[] wayPoints = GetComponentsInChildren<AIWayPoints>();
        AIWaypoints = SceneManager.instance.WayPoints.Waypoints;
        for (int i = 0; i < wayPoints.Length; ++i)
        {
            AIWaypoints.AddRange(wayPoints[i].Waypoints.ToArray());
        }
        
	}

	private void Update()
	{
		if (!Enabled)
		{
			return;
		}

		if (!isCrackingStarted)
		{
			timer -= Time.deltaTime;
			if (countDownMinusSecond - timer >= 1.0f)
			{
				countDownMinusSecond = timer;
				OnTickSecond();
			}

			if (timer <= 0.0f)
			{
				timer = Random.Range(crackingInterval.x, crackingInterval.y);
				isCrackingStarted = true;
				OnCanyonStartCracking();
			}
		}
		else if (!isCrackingFinished)
		{
			timer -= Time.deltaTime;

			if (timer <= 0.0f)
			{
				timer = Random.Range(crackingInterval.x, crackingInterval.y);
				DetachRandomChunk();
				// Checked after each detach, so cracking ends with the detach that empties the
				// last level, or on the first tick if crackableParts starts empty.
				if (crackableParts.Count == 0)
				{
					isCrackingFinished = true;
				}
			}
		}
	}

	private void DetachRandomChunk()
	{
		if (crackableParts.Count <= 0)
		{
			return;
		}

		// Levels are emptied from the end of the list backwards, and a level leaves the list only
		// once all its chunks are gone.
		var crackableLevel = crackableParts[crackableParts.Count - 1];
		// The int overload of Random.Range excludes the upper bound, so any chunk of the level can
		// be chosen.
		int randomChunkIndex = Random.Range(0, crackableLevel.Chunks.Count);
		var chunk = crackableLevel.Chunks[randomChunkIndex];
        SoundPlayer soundPlayer = chunk.GetComponent<SoundPlayer>();
        if (soundPlayer != null)
        {
            soundPlayer.Play(true);
        }
        waitingChunks.Add(chunk);
		var renderers = chunk.GetComponentsInChildren<Renderer>();
		for (int j = 0; j < renderers.Length; ++j)
		{
			renderers[j].material.color = new Color(1,0.7f,0.7f,1);
		}

        this.Invoke("AddRigidBodyInvoke", crackingDelay);
		if (crackingParticlePrefab != null)
		{
			var instantiated = Instantiate(crackingParticlePrefab, chunk.transform.position, crackingParticlePrefab.transform.rotation) as GameObject;
			Destroy(instantiated, 5.0f);
		}
		crackableLevel.Chunks.RemoveAt(randomChunkIndex);
		if (crackableLevel.Chunks.Count == 0)
		{
			crackableParts.Remove(crackableLevel);
		}
	}

    private void AddRigidBodyInvoke()
    {
        GameObject obj = waitingChunks[0];
        AIWayPoints waypoint = obj.GetComponent<AIWayPoints>();
        if (waypoint != null)
        {
            for (int i = 0; i < waypoint.Waypoints.Count; ++i)
            {
                AIWaypoints.Remove(waypoint.Waypoints[i]);
            }
        }
        var renderers = obj.GetComponentsInChildren<Renderer>();
        for (int j = 0; j < renderers.Length; ++j)
        {
            // Each renderer's object gets its own Rigidbody, so the parts of one chunk fall
            // separately.
            renderers[j].gameObject.AddComponent<Rigidbody>();
        }
        
        waitingChunks.RemoveAt(0);
        Destroy(obj, 3.0f);

        OnChunkDetach(obj);
    }
	private void OnTickSecond()
	{
		SceneManager.instance.OnCanyonCrackingCountDownSecond(Mathf.Round(timer));
	}

	private void OnCanyonStartCracking()
	{
		SceneManager.instance.OnCanyonCrackingStart();
	}

	public void OnChunkDetach(GameObject whichChunk)
	{
		SceneManager.instance.OnCanyonChunkDetach(whichChunk);
	}

	[System.Serializable]
	public class CrackableLevel
	{
		public List<GameObject> Chunks;
	}
}
