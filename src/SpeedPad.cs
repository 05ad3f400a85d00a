/*
 * Each time a car with a DragControl in its parents enters the trigger, it gets a boost of
 * BoostAmount for BoostDuration. Re-entering boosts again.
 */
using UnityEngine;

public class SpeedPad : MonoBehaviour
{
    public float BoostAmount = 20;
    public float BoostDuration = 1;
    private SoundPlayer soundPlayer;

    void Start()
    {
        soundPlayer = GetComponent<SoundPlayer>();
    }

    void Update()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        // Looks up the hierarchy, because the entering collider may belong to a child of the car.
        DragControl dragControl = other.GetComponentInParent<DragControl>();
        if (dragControl != null)
        {
            dragControl.Boost(BoostAmount, BoostDuration);
            if (soundPlayer)
            {
                soundPlayer.Play(true);
            }
        }
    }
}
