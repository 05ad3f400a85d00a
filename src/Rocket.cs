/*
 * Fires a rocket toward a point. Launch spawns an area indicator at the target, aims the rocket
 * and sets its velocity. A collision after launch detonates the attached explosive with no
 * triggering car.
 */
using UnityEngine;

[RequireComponent(typeof(ExplosiveScript))]
public class Rocket : MonoBehaviour
{
    #region Fields
    [SerializeField]
    private GameObject indicatorPrefab;

    private AoEIndicator indicator;

    public float Speed = 100f;

    private ExplosiveScript explosive;
    private bool isLaunched = false;
    #endregion

    #region Monobehaviour Event Methods
    // Use this for initialization
    void Start()
    {
        explosive = this.GetComponent<ExplosiveScript>();
    }

    void OnValidate()
    {
        Speed = Mathf.Max(Speed, 0);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnExplode(Vector3 position)
    {
    }

    void OnCollisionEnter(Collision col)
    {
        if (isLaunched)
        {
            Explode();
        }
    }
    #endregion

    #region Class Methods
    private void Explode()
    {
        explosive.Detonate(null);
        OnExplode(transform.position);
    }

    /// <summary>
    /// launches rocket to the specified position
    /// </summary>
    /// <param name="targetPoint">Target point.</param>
    public void Launch(Vector3 targetPoint)
    {
        // Repeat launches are ignored, so only one indicator is created.
        if (!isLaunched)
        {
            isLaunched = true;
            indicator = (GameObject.Instantiate(indicatorPrefab, targetPoint, Quaternion.identity) as GameObject).GetComponent<AoEIndicator>();
            // The indicator shares the rocket's parent rather than becoming its child, so it stays
            // at the target while the rocket flies.
            indicator.transform.parent = this.transform.parent;
            transform.LookAt(targetPoint, Vector3.up);
            // Velocity is set once, along the aimed direction at Speed units per second.
            rigidbody.velocity = transform.forward * Speed;
        }
    }
    #endregion
}
