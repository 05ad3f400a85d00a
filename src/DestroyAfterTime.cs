using UnityEngine;

/// <summary>
/// Destroys its object a given time after Destroy(time) is called.
/// </summary>
public class DestroyAfterTime : MonoBehaviour
{
    public void Destroy(float time)
    {
        Object.Destroy(gameObject, time);
    }
}
