/*
 * Destroys the block when an object on the Player layer enters its trigger.
 */
using UnityEngine;

public class RoadBlocksDestroyer : MonoBehaviour {
	

	void Start () {
	
	}
	
	void Update () {
	
	}
	
	void OnTriggerEnter( Collider other )
	{
		if(other.transform.gameObject.layer == LayerMask.NameToLayer("Player"))
		{
			//explode the block
			ParticleSystem particle = GetComponentInChildren<ParticleSystem>();
			if (particle)
			{
				particle.Play(true);
				SoundPlayer sound = particle.GetComponent<SoundPlayer>();
				if (sound)
				{
					sound.Play(true);
				}
				particle.transform.parent = null;
				Destroy(particle.gameObject, 3.0f);
			}
			Destroy(gameObject);
		}
	}
}
